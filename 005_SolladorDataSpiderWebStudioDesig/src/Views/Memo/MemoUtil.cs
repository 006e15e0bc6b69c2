namespace Sollador.DataSpider.WebStudio.Designer.Views.Memo
{
    using System.Linq;
    using Sollador.DataSpider.WebStudio.Designer.Models.Script;
    using Sollador.DataSpider.WebStudio.Designer.Views.Script;

    /// <summary>
    /// MemoUtil
    /// </summary>
    public static class MemoUtil
    {
        /// <summary>
        /// Check the given view model is related on memo model
        /// </summary>
        /// <param name="viewModel">IconViewModel Object</param>
        /// <returns>bool</returns>
        public static bool IsMemoViewModel(object viewModel)
        {
            // False for null, for non-component icons and for components that are not memos.
            return viewModel is ComponentIconViewModel &&
                ((ComponentIconViewModel)viewModel).ComponentModel is MemoModel;
        }

        /// <summary>
        /// Get MemoModel from IconViewModel
        /// </summary>
        /// <param name="viewModel">IconViewModel Object</param>
        /// <returns>MemoModel object</returns>
        public static MemoModel GetMemoModel(object viewModel)
        {
            var componentIconViewModel = viewModel as ComponentIconViewModel;
            // Returns null rather than throwing when the object is not a component icon or not a
            // memo.
            return componentIconViewModel != null ? componentIconViewModel.ComponentModel as MemoModel : null;
        }

        /// <summary>
        /// Remove MemoModel Related IconViewModel
        /// </summary>
        /// <param name="scriptCanvasViewModel">ScriptCanvasViewModel object</param>
        /// <param name="model">target to remove</param>
        public static void RemoveMemoRelatedIconViewModel(ScriptCanvasViewModel scriptCanvasViewModel, object model)
        {
            // Non-memo models are ignored, so callers can pass any removed model.
            if (!(model is MemoModel))
            {
                return;
            }

            // The cast to object forces reference comparison. Only the first matching icon is
            // removed.
            var iconViewModel = scriptCanvasViewModel.Icons.FirstOrDefault(icon => (object)icon.RelatedModel == model);
            if (iconViewModel != null)
            {
                scriptCanvasViewModel.RemoveIcon(iconViewModel);
            }
        }
    }
}
