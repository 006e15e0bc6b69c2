/*
 * Variable hint that wraps the element snippet of a SchemaElementCodeSnippetHint in a
 * SchemaElementTextCodeSnippet.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
	using Models;

	internal class SchemaElementTextCodeSnippetHint : VariableCodeSnippetHint
	{
		private SchemaElementCodeSnippetHint nestedCodeSnippetHint;

		internal SchemaElementTextCodeSnippetHint(SchemaElementCodeSnippetHint nestedCodeSnippetHint)
		{
			this.nestedCodeSnippetHint = nestedCodeSnippetHint;
		}

		public override ICodeSnippet CreateCodeSnippet(string targetText)
		{
			// The cast holds because SchemaElementCodeSnippetHint.CreateCodeSnippet returns a
			// SchemaElementCodeSnippet. targetText is ignored.
			return new SchemaElementTextCodeSnippet((SchemaElementCodeSnippet)nestedCodeSnippetHint.CreateCodeSnippet());
		}

		public override bool CanExecute(string targetText)
		{
			return true;
		}
	}
}
