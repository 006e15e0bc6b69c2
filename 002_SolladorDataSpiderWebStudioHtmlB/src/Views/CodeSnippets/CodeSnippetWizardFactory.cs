/*
 * Builds and shows the wizards that let the user configure a loop or condition code snippet before
 * it is inserted. The caller's callback runs only when the wizard closes with Finish. Each method
 * creates a 600x480 WizardDialog titled from the hint and appends pages created from DataTemplates
 * in HtmlBuilderResources, each bound to a page view model. It then shows the dialog on the
 * studio's main content panel. Both methods share the context and component model passed to the
 * constructor.
 */
using System;
using System.Windows;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views.Schema;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

// ReSharper disable once CheckNamespace
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets
{
    /// <summary>
    /// コードスニペットウィザードを生成するクラスです。
    /// </summary>
    public class CodeSnippetWizardFactory
    {
        #region Constructor
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="context">HTML Builderのコンテキスト。</param>
        /// <param name="componentModel">HTML Builderのコンポーネントモデル。</param>
        internal CodeSnippetWizardFactory(HtmlBuilderContext context, Designer.Models.Script.DataProcessingCallComponentModel componentModel)
        {
            this.context = context;
            this.componentModel = componentModel;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Passed to every page view model, and used to reach the studio UI service for the error
        /// dialog.
        /// </summary>
        private readonly HtmlBuilderContext context;
        /// <summary>
        /// Supplies InputDataFlows to both target-node page view models, and also supplies Script
        /// to the condition page view model.
        /// </summary>
        private readonly Designer.Models.Script.DataProcessingCallComponentModel componentModel;
        #endregion

        #region Methods
        /// <summary>
        /// ループコードスニペットウィザードを表示します。
        /// </summary>
        /// <param name="hint">ループ作成のヒント情報。</param>
        /// <param name="snippet">ループコードスニペット。</param>
        /// <param name="callback">コールバック。</param>
        internal void ShowLoopCodeSnippetWizard(ICodeSnippetHint hint, LoopCodeSnippet snippet, Action callback)
        {
            var dialog = new WizardDialog(hint.Title)
            {
                Width = 600,
                Height = 480,
            };

            // スキーマ選択ページ
            if (snippet.NestedElementCodeSnippet.RequireSetting)
            {
                // The target-node page is added only when the nested element snippet still needs a
                // setting. LoadContent creates a new page instance from the template on each call,
                // so dialogs never share a page.
                var page = (SelectCodeSnippetTargetNodePage)((DataTemplate)HtmlBuilderResources.Resources["SelectCodeSnippetTargetNodePage"]).LoadContent();
                var pageViewModel = new SelectLoopCodeSnippetTargetNodePageViewModel(context, componentModel.InputDataFlows, hint, snippet);
                page.DataContext = pageViewModel;
                dialog.Append(page);
            }
            else if (snippet.NestedElementCodeSnippet.HasError)
            {
                // If no setting is needed but the nested element snippet carries an error, its
                // message is shown and the method returns before any dialog exists, so the
                // callback never runs.
                context.GetUiService<IStudioUiService>().ShowErrorDialog("入力データの選択エラー", snippet.NestedElementCodeSnippet.ErrorMessage);
                return;
            }

            // 展開形式選択ページ
            if (snippet.ExpansionFormatType != ExpansionFormatType.Surrounding)
            {
                // The expansion-format page is added for every format except Surrounding.
                var page = (SelectExpandedFormatPage)((DataTemplate)HtmlBuilderResources.Resources["SelectExpandedFormatPage"]).LoadContent();
                var pageViewModel = new SelectExpandedFormatPageViewModel(context, snippet);
                page.DataContext = pageViewModel;
                dialog.Append(page);
            }

            // Only a Finish result runs the callback; any other result leaves the snippet
            // uninserted.
            dialog.Closed += (s, e) =>
                {
                    if (e.Result == WizardDialogResult.Finish)
                    {
                        callback.Invoke();
                    }
                };
            // The callback is run from the Closed handler, not when this method returns.
            dialog.Show(WebStudio.Views.Studio.MainContentPanel);
        }

        /// <summary>
        /// 条件式コードスニペットウィザードを表示します。
        /// </summary>
        /// <param name="hint">条件作成のヒント情報。</param>
        /// <param name="snippet">条件式コードスニペット。</param>
        /// <param name="callback">コールバック。</param>
        public void ShowConditionCodeSnippetWizard(ICodeSnippetHint hint, ConditionCodeSnippet snippet, Action callback)
        {
            var dialog = new WizardDialog(hint.Title)
            {
                Width = 600,
                Height = 480,
            };

            // Unlike the loop wizard, this one always has exactly this one page and makes no
            // precondition checks.
            var page = (SelectCodeSnippetTargetNodePage)((DataTemplate)HtmlBuilderResources.Resources["SelectCodeSnippetTargetNodePage"]).LoadContent();
            var pageViewModel = new SelectConditionCodeSnippetTargetPageViewModel(context, componentModel.Script, componentModel.InputDataFlows, hint, snippet);
            page.DataContext = pageViewModel;
            dialog.Append(page);

            dialog.Closed += (s, e) =>
                {
                    if (e.Result == WizardDialogResult.Finish)
                    {
                        callback.Invoke();
                    }
                };
            dialog.Show(WebStudio.Views.Studio.MainContentPanel);
        }
        #endregion
    }
}
