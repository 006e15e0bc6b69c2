/*
 * Condition hint that wraps the selected text: the base builds the snippet, and the selection is
 * then stored as its surrounded text.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
	using Models;

	internal class SurroundingConditionCodeSnippetHint : ConditionCodeSnippetHint
	{
		public SurroundingConditionCodeSnippetHint(VariableCodeSnippetHint nestedCodeSnippetHint = null)
			: base(nestedCodeSnippetHint)
		{
		}

		public override string Title { get { return "条件分岐処理で囲む"; } }

		public override ICodeSnippet CreateCodeSnippet(string targetText)
		{
			// The cast holds because the base returns a ConditionCodeSnippet in both of its
			// branches.
			var snippet = (ConditionCodeSnippet)base.CreateCodeSnippet(targetText);
			snippet.SurroundedText = targetText;
			return snippet;
		}

		public override bool CanExecute(string targetText)
		{
			// Offered only when some text is selected; null or empty disables it.
			return !string.IsNullOrEmpty(targetText);
		}
	}
}
