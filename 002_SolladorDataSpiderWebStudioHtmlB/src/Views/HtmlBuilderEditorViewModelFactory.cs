/*
 * Creates and initialises the HTML Builder editor view model for a data processing call component,
 * and ties the editor's lifetime to that component: when the component raises Disposed, the editor
 * is removed from its container.
 */
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    /// <summary>
    /// <see cref="HtmlBuilderEditorViewModel"/> のインスタンスを作成するクラス。
    /// </summary>
    public class HtmlBuilderEditorViewModelFactory : IEditorViewModelFactory
    {
        /// <summary>
        /// <see cref="HtmlBuilderEditorViewModel"/>　のインスタンスを作成して返す。
        /// </summary>
        /// <param name="designerContext">Designer で使われる設定情報。</param>
        /// <param name="container">作成したエディタが所属するコンテナ。</param>
        /// <param name="param">エディタごとに別のパラメータ。</param>
        /// <returns></returns>
        public IEditorViewModel CreateEditorViewModel(DesignerContext designerContext, IEditorViewModelContainer container, object param)
        {
            IContextService contextService = designerContext.GetService<IContextService>();
            // The param must be a DataProcessingCallComponentModel, because any other object makes
            // this cast throw InvalidCastException.
            DataProcessingCallComponentModel componentModel = (DataProcessingCallComponentModel)param;
            // The project comes from the script that the designer's IContextService reports as
            // currently being edited.
            HtmlBuilderEditorViewModel viewModel = new HtmlBuilderEditorViewModel(designerContext, componentModel, contextService.EditingScript.ScriptModel.Project);
            viewModel.Initialize();
            // The handler captures both container and viewModel, so disposing the component
            // removes exactly this editor from exactly that container.
            componentModel.Disposed += (sender, args) => container.RemoveEditorViewModel(viewModel);
            return viewModel;
        }
    }
}
