/*
 * Hint that inserts an HTML5 template. Each call returns a new HtmlTemplateCodeSnippet for Html5,
 * ignores the target text, and is always executable.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
	using Models;

	internal class Html5TemplateCodeSnippetHint : ICodeSnippetHint
	{
		public CodeSnippetType Type { get { return CodeSnippetType.Html; } }

		public string Title { get { return "HTML5テンプレートの挿入"; } }

		public string ImageUri { get { return "/WebStudio.HtmlBuilder;component/Images/Html5Template_small.png"; } }

		public ICodeSnippet CreateCodeSnippet(string targetText)
		{
			// targetText is not used.
			return new HtmlTemplateCodeSnippet(HtmlVersion.Html5);
		}

		public bool CanExecute(string targetText)
		{
			return true;
		}
	}
}
