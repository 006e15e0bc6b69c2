/*
 * Hint that inserts an HTML4 template. Each call returns a new HtmlTemplateCodeSnippet for Html4,
 * ignores the target text, and is always executable.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
	using Models;

	internal class HtmlTemplateCodeSnippetHint : ICodeSnippetHint
	{
		public CodeSnippetType Type { get { return CodeSnippetType.Html; } }

		public string Title { get { return "HTMLテンプレートの挿入"; } }

		public string ImageUri { get { return "/WebStudio.HtmlBuilder;component/Images/HtmlTemplate_small.png"; } }

		public ICodeSnippet CreateCodeSnippet(string targetText)
		{
			// targetText is not used.
			return new HtmlTemplateCodeSnippet(HtmlVersion.Html4);
		}

		public bool CanExecute(string targetText)
		{
			return true;
		}
	}
}
