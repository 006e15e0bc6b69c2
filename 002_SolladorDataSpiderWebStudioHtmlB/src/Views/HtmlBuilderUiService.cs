/*
 * Provides the HTML Builder editor's UI services: syntax highlight patterns for the HTML text
 * editor, a code snippet wizard factory, and a dialog for adding input data. The highlight
 * patterns live in one static array shared by every instance. The snippet factory is built per
 * instance from the context and component given to the constructor. The dialog reports the entered
 * input data back through a callback.
 */
using System.Text.RegularExpressions;
using System.Windows.Media;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    /// <summary>
    /// HTML Builder の UI サービスコンポーネント
    /// </summary>
    public class HtmlBuilderUiService : IHtmlBuilderUiService, IUiService
    {
        /// <summary>
        /// Velocityの #foreach 文の正規表現
        /// </summary>
        private static readonly Regex ForStartRegex = new Regex(@"#foreach\s*\(([^""'()]|""[^""]*""|'[^']*'|\(([^""'()]|""[^""]*""|'[^']*'|\([^()]*\))*\))*\)");

        /// <summary>
        /// Velocityの #if 文の正規表現
        /// </summary>
        private static readonly Regex IfStartRegex = new Regex(@"#if\s*\(([^""'()]|""[^""]*""|'[^']*'|\(([^""'()]|""[^""]*""|'[^']*'|\([^()]*\))*\))*\)");

        /// <summary>
        /// Velocityの #else 文の正規表現
        /// </summary>
        private static readonly Regex ElseRegex = new Regex(@"#else");

        /// <summary>
        /// Velocityの #elseif 文の正規表現
        /// </summary>
        private static readonly Regex IfElseRegex = new Regex(@"#elseif\s*\(([^""'()]|""[^""]*""|'[^']*'|\(([^""'()]|""[^""]*""|'[^']*'|\([^()]*\))*\))*\)");

        /// <summary>
        /// Velocityの #end 文の正規表現
        /// </summary>
        private static readonly Regex EndRegex = new Regex(@"#end");

        /// <summary>
        /// デフォルトのシンタックスハイライトパターン
        /// </summary>
        private static readonly IHighlightPattern[] DefaultHighlightPatterns =
        {
            new RegexHighlightPattern(ForStartRegex, Colors.Blue), 
            new RegexHighlightPattern(IfStartRegex, Colors.Blue), 
            new RegexHighlightPattern(IfElseRegex, Colors.Blue),
            new RegexHighlightPattern(ElseRegex, Colors.Blue),
            new RegexHighlightPattern(EndRegex, Colors.Blue), 
            new RegexHighlightPattern(UsedDataItemDefinition.UsedDataComponentDefinition.Regex, Colors.Orange), 
            new RegexHighlightPattern(UsedDataItemDefinition.UsedPropertyVariableDefinition.Regex, Colors.Orange), 
            new RegexHighlightPattern(UsedDataItemDefinition.UsedScriptVariableDefinition.Regex, Colors.Orange)
        };

        /// <summary>
        /// コードスニペットダイアログの作成用ファクトリ
        /// </summary>
        private readonly CodeSnippetWizardFactory codeSnippetWizardFactory;

        /// <summary>
        /// <see cref="HtmlBuilderUiService"/> のインスタンスを作成するコンストラクタ
        /// </summary>
        /// <param name="context">コンテキストインスタンス</param>
        /// <param name="componentModel">このスキーマに属する <see cref="DataProcessingCallComponentModel"/> インスタンス</param>
        public HtmlBuilderUiService(HtmlBuilderContext context, DataProcessingCallComponentModel componentModel)
        {
            this.codeSnippetWizardFactory = new CodeSnippetWizardFactory(context, componentModel);
        }

        /// <summary>
        /// HTML編集用テキストエディタのシンタックスハイライトパターンを取得する
        /// </summary>
        public IHighlightPattern[] HighlightPatterns
        {
            get
            {
                // Every instance returns the same array: Velocity #foreach, #if, #elseif, #else
                // and #end directives in blue, then the three used-data reference patterns in
                // orange. The directive patterns accept a parenthesised argument holding quoted
                // strings and up to two levels of nested parentheses, so #if(($a > 1) && ($b))
                // matches as a whole. #else and #end are matched as bare text, so #else also
                // matches the start of #elseif, and both are coloured blue.
                return DefaultHighlightPatterns;
            }
        }

        /// <summary>
        /// コードスニペットウィザード作成用ファクトリを取得する
        /// </summary>
        public CodeSnippetWizardFactory CodeSnippetWizardFactory
        {
            get
            {
                return this.codeSnippetWizardFactory;
            }
        }

        /// <summary>
        /// Builds a 600 by 480 wizard dialog with a single AddInputDataPage, bound to a view model
        /// for the given component, and shows it over the studio's main content panel.
        /// </summary>
        public void ShowAddInputDataDialog(DataProcessingCallComponentModel dpComponentModel, System.Action<string> callback)
        {
            var dialog = new WizardDialog("入力データの追加")
            {
                Width = 600,
                Height = 480,
            };

            var addInputDataPage = new AddInputDataPage();
            var viewModel = new AddInputDataPageViewModel(dpComponentModel);
            addInputDataPage.DataContext = viewModel;

            dialog.Append(addInputDataPage);
            // The callback runs only when the dialog closes with Finish, and it receives the view
            // model's InputData. Any other result closes the dialog without calling it.
            dialog.Closed += (s, e) => {
                if (e.Result == WizardDialogResult.Finish)
                {
                    callback(viewModel.InputData);
                }
            };
            dialog.Show(Sollador.DataSpider.WebStudio.Views.Studio.MainContentPanel);
        }
    }
}
