/*
 * Registers an adapter factory for BaseModel and IEditor and checks that a model derived from
 * BaseModel gets an IEditor adapter wrapping the model itself. It also checks that no adapter is
 * offered for the concrete Editor class, or for a plain DataModel, which is not a BaseModel.
 */
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.ExtensionObject;
using Xunit;

namespace WebStudio.Tests.Framework
{
    public class AdapterTests
    {
        private class BaseModel : DataModel
        {
        }

        private class DerivedModel : BaseModel
        {
        }

        private interface IEditor
        {
        }

        private class Editor : IEditor
        {
            public object Model;
        }

        private class EditorFactory : AdapterFactory
        {
            public EditorFactory() : base(typeof(BaseModel), typeof(IEditor))
            {
            }

            public override TType GetAdapter<TType>(object o)
            {
                // The factory hands back a new editor that holds the model it was asked about.
                return new Editor { Model = o } as TType;
            }
        }

        [Fact]
        public void AModelGetsTheAdapterRegisteredForItsBaseType()
        {
            AdapterManager.Register(new EditorFactory());
            var model = new DerivedModel();

            Assert.True(model.HasAdapter<IEditor>());
            Assert.Same(model, ((Editor)model.GetAdapter<IEditor>()).Model);
            // The factory is registered for IEditor, so asking for the concrete Editor class finds
            // nothing.
            Assert.False(model.HasAdapter<Editor>());
            Assert.Null(new DataModel().GetAdapter<IEditor>());
        }
    }
}
