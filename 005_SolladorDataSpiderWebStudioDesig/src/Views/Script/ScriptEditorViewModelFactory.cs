using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    /// <summary>
    /// Opens a <see cref="ScriptEditorViewModel"/> on the activated script; param is its
    /// <see cref="ScriptModel"/>.
    /// </summary>
    public class ScriptEditorViewModelFactory : IEditorViewModelFactory
    {
        public IEditorViewModel CreateEditorViewModel(DesignerContext designerContext, IEditorViewModelContainer container, object param)
        {
            var scriptModel = (ScriptModel)param;
            var viewModel = new ScriptEditorViewModel(designerContext, scriptModel);
            viewModel.Initialize();

            // The editor closes when its script goes away.
            scriptModel.Disposed += (sender, args) => container.RemoveEditorViewModel(viewModel);

            return viewModel;
        }
    }
}
