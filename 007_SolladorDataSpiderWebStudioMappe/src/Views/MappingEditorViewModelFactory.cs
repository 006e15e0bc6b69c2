/*
 * Builds the mapping editor view model for a variable processing component, choosing the subclass
 * by the component's mapping type. It initializes the view model before returning it. It also ties
 * the editor's lifetime to the component, so the container drops the editor when the component is
 * disposed.
 */
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views;

namespace Sollador.DataSpider.WebStudio.Mapper.Views
{
    public class MappingEditorViewModelFactory : IEditorViewModelFactory
    {
        public IEditorViewModel CreateEditorViewModel(DesignerContext designerContext, IEditorViewModelContainer container, object param)
        {
            // The editor param is expected to be a VariableProcessingComponentModel; the switch
            // below reads it directly.
            var vpCompoenentModel = param as VariableProcessingComponentModel;

            MappingEditorViewModel viewModel = null;
            switch (vpCompoenentModel.MappingType)
            {
                case MappingType.Document:
                    viewModel = new DocumentMappingEditorViewModel(designerContext, vpCompoenentModel);
                    break;
                case MappingType.Variable:
                    viewModel = new VariableMappingEditorViewModel(designerContext, vpCompoenentModel);
                    break;
                case MappingType.Merge:
                    viewModel = new MergeMappingEditorViewModel(designerContext, vpCompoenentModel);
                    break;
                // Any mapping type besides Document, Variable and Merge has no editor view model,
                // so creation fails here instead of returning null.
                default:
                    throw new System.InvalidOperationException();
            }
            // Initialize runs before the view model is handed to the container, so it is fully set
            // up when first shown.
            viewModel.Initialize();

            // 자동 닫기 이벤트 핸들러 추가
            vpCompoenentModel.Disposed += (sender, args) => container.RemoveEditorViewModel(viewModel);

            return viewModel;
        }
    }
}
