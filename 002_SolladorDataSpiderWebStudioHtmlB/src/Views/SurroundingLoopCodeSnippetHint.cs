/*
 * Loop hint that wraps the selected text. After the base builds the loop snippet, the expansion
 * type is forced to Surrounding and the selection is stored as its surrounded text.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
	using Models;

	internal class SurroundingLoopCodeSnippetHint : LoopCodeSnippetHint
	{
		internal SurroundingLoopCodeSnippetHint(SchemaElementCodeSnippetHint nestedSchemaElementCodeSnippetHint = null)
			: base(nestedSchemaElementCodeSnippetHint)
		{
		}

		public override string Title { get { return "繰り返し処理で囲む"; } }

		public override ICodeSnippet CreateCodeSnippet(string targetText)
		{
			var snippet = (LoopCodeSnippet)base.CreateCodeSnippet(targetText);
			// Overrides whatever expansion type the base snippet was created with.
			snippet.ExpansionFormatType = ExpansionFormatType.Surrounding;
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
