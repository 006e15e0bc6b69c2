/*
 * Supplies a configuration dialog factory for catch models. It registers CatchModel as the type it
 * adapts, and ICustomConfigDialogFactory as the adapter it can provide.
 */
using Sollador.DataSpider.Framework.ExtensionObject;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptComponent;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Adapter
{
    class CatchModelAdapterFactory : AdapterFactory
    {
        internal CatchModelAdapterFactory() : base(typeof (CatchModel), typeof (ICustomConfigDialogFactory))
        {
        }

        /// <summary>
        /// The cast throws InvalidCastException when the argument is not a CatchModel. Every call
        /// that asks for ICustomConfigDialogFactory, or for a type that can hold it, returns a new
        /// CatchConfigDialogFactory; other types get default.
        /// </summary>
        public override TType GetAdapter<TType>(object o)
        {
// ReSharper disable once UnusedVariable
            var model = (CatchModel) o;
            if (typeof (TType).IsAssignableFrom(typeof (ICustomConfigDialogFactory)))
            {
                return new CatchConfigDialogFactory() as TType;
            }
            return default(TType);
        }
    }
}
