/*
 * Merge mapping editor view model: after the base tree setup it builds both the input and the
 * output schema trees, and it turns off temporary input schemas.
 */
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models;

namespace Sollador.DataSpider.WebStudio.Mapper.Views
{
    public class MergeMappingEditorViewModel : DataMappingEditorViewModel
    {
        public MergeMappingEditorViewModel(DesignerContext designerContext, VariableProcessingComponentModel vpCompoenentModel)
            : base(designerContext, vpCompoenentModel)
        {
        }

        protected override void InitTrees()
        {
            // The base setup runs first, and the input tree is built before the output tree.
            base.InitTrees();

            InitInputSchema();
            InitOutputSchema();
        }

        /// <summary>
        /// Always false, so a merge editor never offers a temporary input schema.
        /// </summary>
        public override bool SupportsTemporaryInputSchema
        {
            get { return false; }
        }
    }
}
