/*
 * Supplies a configuration dialog factory for branch component models. It registers
 * BranchComponentModel as the type it adapts, and ICustomConfigDialogFactory as the adapter it can
 * provide.
 */
using Sollador.DataSpider.Framework.ExtensionObject;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptComponent;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Adapter
{
    class BranchModelAdapterFactory : AdapterFactory
    {
        internal BranchModelAdapterFactory() : base(typeof (BranchComponentModel), typeof (ICustomConfigDialogFactory))
        {
        }

        /// <summary>
        /// The cast throws InvalidCastException for any object that is not a BranchComponentModel.
        /// Any requested type that ICustomConfigDialogFactory can be assigned to, including object,
        /// gets a new BranchConfigDialogFactory; any other type gets default.
        /// </summary>
        public override TType GetAdapter<TType>(object o)
        {
// ReSharper disable once UnusedVariable
            var model = (BranchComponentModel) o;
            if (typeof (TType).IsAssignableFrom(typeof (ICustomConfigDialogFactory)))
            {
                return new BranchConfigDialogFactory() as TType;
            }
            return default(TType);
        }
    }
}
