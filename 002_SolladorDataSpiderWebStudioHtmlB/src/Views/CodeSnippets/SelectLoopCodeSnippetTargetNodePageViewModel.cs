/*
 * Backs the wizard step that picks the data a loop snippet repeats over. Selecting an element node
 * copies that node's input key and schema element into the loop's nested element snippet, then
 * regenerates the preview text. The text is cleared and Next is disabled while the nested snippet
 * still needs settings or has an error. OpenedCommand repeats the same regeneration.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views.Schema;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets
{
    public class SelectLoopCodeSnippetTargetNodePageViewModel : SelectCodeSnippetTargetPageViewModel
    {
        private readonly LoopCodeSnippet codeSnippet;
        /// <summary>
        /// Backing field for IsNextEnabled, which starts as false until a valid snippet has been
        /// generated.
        /// </summary>
        private bool nextEnabled;

        public SelectLoopCodeSnippetTargetNodePageViewModel(
            HtmlBuilderContext context,
            IEnumerable<RelationModel> relations,
            ICodeSnippetHint hint,
            LoopCodeSnippet codeSnippet)
            : base(context, relations, hint)
        {
            this.codeSnippet = codeSnippet;
        }

        public override string Description
        {
            get { return "繰り返し処理の対象となるデータを選択して下さい"; }
        }

        public override string Title
        {
            get { return "繰り返し対象の選択"; }
        }

        public override string TargetLabel
        {
            get { return "対象データ"; }
        }

        public bool IsNextEnabled
        {
            get { return nextEnabled; }
            set
            {
                // Skipping equal values avoids raising redundant change notifications.
                if (nextEnabled == value)
                {
                    return;
                }

                nextEnabled = value;
                NotifyPropertyChanged("IsNextEnabled");
            }
        }

        public ICommand OpenedCommand
        {
            get
            {
                // Each read builds a new command whose execution ignores its parameter and
                // regenerates the snippet text from the loop snippet's current state.
                return new SimpleCommand
                {
                    ExecuteAction = param => UpdateCodeSnippetText()
                };
            }
        }

        protected override void OnSelectedNodeChanged(MappingTreeNodeViewModel selectedNode)
        {
            base.OnSelectedNodeChanged(selectedNode);

            // Nodes of any other type get only the base handling and leave the nested snippet and
            // text unchanged.
            var htmlSchemaNode = selectedNode as HtmlBuilderElementNodeViewModel;
            if (htmlSchemaNode != null)
            {
                codeSnippet.NestedElementCodeSnippet.XmlInputKey = htmlSchemaNode.XmlInputKey;
                codeSnippet.NestedElementCodeSnippet.Element = htmlSchemaNode.SchemaElementModel;
                UpdateCodeSnippetText();
            }
        }

        private void UpdateCodeSnippetText()
        {
            // For example, right after an element is picked, a nested snippet that still reports
            // RequireSetting yields empty text and Next off. Once it reports neither
            // RequireSetting nor HasError, GenerateCode fills the text and Next turns on.
            if (codeSnippet.NestedElementCodeSnippet.RequireSetting || codeSnippet.NestedElementCodeSnippet.HasError)
            {
                CodeSnippetText = "";
                IsNextEnabled = false;
            }
            else
            {
                CodeSnippetText = codeSnippet.GenerateCode();
                IsNextEnabled = true;
            }
        }
    }
}
