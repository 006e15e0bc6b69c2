/*
 * Turns a code snippet hint, given as the command parameter, and the current editor selection into
 * generated code. The code is delivered through the InsertCodeSnippetRequested event rather than a
 * return value. Setting SelectedText raises CanExecuteChanged so bound controls re-query
 * CanExecute, which leaves the decision to the hint. Execute creates the snippet from the hint and
 * the selection. Loop and condition snippets that still need settings go through the wizards of
 * CodeSnippetWizardFactory and raise the event only after Finish. Other snippets raise it at once.
 */
using System;
using System.Windows.Input;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    /// <summary>
    /// コードスニペットを挿入するコマンドクラスです。
    /// </summary>
    public class InsertCodeSnippetCommand : ICommand
    {
        #region Constructor
        /// <summary>
        /// ファサードインスタンスを指定して <see cref="InsertCodeSnippetCommand"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="context">HTML Builder のコンテキスト。</param>
        public InsertCodeSnippetCommand(HtmlBuilderContext context)
        {
            this.context = context;
        }
        #endregion

        #region Events
        /// <summary>
        /// 実行可能性が変更されたときに発生するイベント。
        /// </summary>
        public event EventHandler CanExecuteChanged = (sender, e) => { /* No Operation */ };

        /// <summary>
        /// コードスニペットの挿入が要求されたときに発生するイベント。
        /// </summary>
        public event EventHandler<Framework.Util.EventArgs<string>> InsertCodeSnippetRequested = (sender, e) => { /* No Operation */ };
        #endregion

        #region Fields
        private readonly HtmlBuilderContext context;
        private string selectedText;
        #endregion

        #region Properties
        /// <summary>
        /// 選択されたテキストを取得または設定します。
        /// </summary>
        public string SelectedText
        {
            get
            {
                return selectedText;
            }
            set
            {
                selectedText = value;
                // Both events start with a no-op handler, so they can be raised without a null
                // check.
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// このコマンドを実行できるかどうかを取得します。
        /// </summary>
        /// <param name="param">コードスニペットのヒント情報、または <b>null</b>。</param>
        /// <returns>このコマンドが実行できる場合は true。<br/>
        /// 実行できない場合は false。</returns>
        public bool CanExecute(object param)
        {
            // A null parameter makes the command unavailable. A non-null parameter that is not an
            // ICodeSnippetHint makes the cast throw InvalidCastException.
            var hint = (ICodeSnippetHint)param;
            if (hint == null)
            {
                return false;
            }

            // The hint judges the selected text, which may be null if never set.
            return hint.CanExecute(SelectedText);
        }

        /// <summary>
        /// このコマンドを実行します。
        /// </summary>
        /// <param name="param">コードスニペットのヒント情報、または <b>null</b>。</param>
        public void Execute(object param)
        {
            // No null check here; Execute relies on CanExecute having returned false for a null
            // parameter.
            var hint = (ICodeSnippetHint)param;
            switch (hint.Type)
            {
                case CodeSnippetType.Loop:
                    {
                        // Loop snippets need at least one input data flow; with zero, a warning is
                        // shown and nothing is inserted.
                        if (context.HtmlAdapterComponent.InputDataFlows.Length == 0)
                        {
                            context.GetUiService<IStudioUiService>().ShowWarningDialog("入力データがありません", "入力データを追加してください。");
                            return;
                        }

                        var loop = (LoopCodeSnippetHint)hint;
                        // The casts assume a Loop-typed hint is a LoopCodeSnippetHint whose
                        // CreateCodeSnippet returns a LoopCodeSnippet.
                        var snippet = (LoopCodeSnippet)loop.CreateCodeSnippet(SelectedText);
                        if (snippet.RequireSetting)
                        {
                            // The lambda captures the same snippet object the wizard pages
                            // receive. Its code is generated only after Finish, so settings made
                            // in the wizard are included.
                            context.HtmlBuilderUiService.CodeSnippetWizardFactory.ShowLoopCodeSnippetWizard(loop, snippet, () => NotifyInsertCodeSnippetRequested(snippet));
                            // Leaves the switch so the snippet is not inserted before the wizard
                            // completes.
                            break;
                        }

                        NotifyInsertCodeSnippetRequested(snippet);
                    }
                    break;
                    
                case CodeSnippetType.Condition:
                    {
                        var condition = (ConditionCodeSnippetHint)hint;
                        var snippet = (ConditionCodeSnippet)condition.CreateCodeSnippet(SelectedText);
                        if (snippet.RequireSetting)
                        {
                            context.HtmlBuilderUiService.CodeSnippetWizardFactory.ShowConditionCodeSnippetWizard(condition, snippet, () => NotifyInsertCodeSnippetRequested(snippet));
                            break;
                        }

                        NotifyInsertCodeSnippetRequested(snippet);
                    }
                    break;
                    
                default:
                    {
                        var snippet = hint.CreateCodeSnippet(SelectedText);
                        // Other snippet types have no wizard. A snippet of such a type that needs
                        // settings is not inserted, and nothing is shown.
                        if (!snippet.RequireSetting)
                        {
                            NotifyInsertCodeSnippetRequested(snippet);
                        }
                        break;
                    }
            }
        }
        #endregion

        #region Private Methods
        private void NotifyInsertCodeSnippetRequested(ICodeSnippet snippet)
        {
            // Code is generated at notification time and passed as the event's string payload.
            InsertCodeSnippetRequested(this, new Framework.Util.EventArgs<string>(snippet.GenerateCode()));
        }
        #endregion
    }
}
