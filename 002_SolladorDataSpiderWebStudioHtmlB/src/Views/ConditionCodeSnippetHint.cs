/*
 * Hint for inserting a condition snippet. If it has a nested variable hint, each created
 * ConditionCodeSnippet wraps a nested snippet that the nested hint builds from the same target
 * text. Title and the factory methods are virtual, so subclasses can alter them.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
	using Models;

	internal class ConditionCodeSnippetHint : ICodeSnippetHint
	{
		private readonly VariableCodeSnippetHint nestedCodeSnippetHint;

		public ConditionCodeSnippetHint(VariableCodeSnippetHint nestedCodeSnippetHint = null)
		{
			this.nestedCodeSnippetHint = nestedCodeSnippetHint;
		}

		public CodeSnippetType Type { get { return CodeSnippetType.Condition; } }

		public virtual string Title { get { return "条件分岐処理の挿入"; } }

		public string ImageUri { get { return "/WebStudio.HtmlBuilder;component/Images/ConditionModel.png"; } }

		public virtual ICodeSnippet CreateCodeSnippet(string targetText)
		{
			// Without a nested hint, a bare ConditionCodeSnippet is returned.
			if (nestedCodeSnippetHint == null)
				return new ConditionCodeSnippet();
			return new ConditionCodeSnippet(nestedCodeSnippetHint.CreateCodeSnippet(targetText));
		}

		public virtual bool CanExecute(string targetText)
		{
			// Always allowed, whatever text is selected.
			return true;
		}
	}
}
