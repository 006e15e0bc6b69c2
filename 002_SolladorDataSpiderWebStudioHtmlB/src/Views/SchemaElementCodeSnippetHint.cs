/*
 * Holds an XML input key and a schema element, and creates element snippets from them. It does not
 * implement ICodeSnippetHint, and its factory takes no target text.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
	using Models;
	using Mapper.Models.Schema;

	internal class SchemaElementCodeSnippetHint
	{
		private readonly string xmlInputKey;
		private readonly SchemaElementModel targetElement;

		internal SchemaElementCodeSnippetHint(string xmlInputKey, SchemaElementModel targetElement)
		{
			this.xmlInputKey = xmlInputKey;
			this.targetElement = targetElement;
		}

		public SchemaElementCodeSnippetHint() : this("", null) { }

		public ICodeSnippet CreateCodeSnippet()
		{
			// Returns a new SchemaElementCodeSnippet each time. SchemaElementTextCodeSnippetHint
			// relies on that concrete type.
			return new SchemaElementCodeSnippet() { XmlInputKey = xmlInputKey, Element = targetElement };
		}
	}
}
