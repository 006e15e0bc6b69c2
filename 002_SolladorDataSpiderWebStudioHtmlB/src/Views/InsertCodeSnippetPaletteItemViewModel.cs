/*
 * Palette item that stands for one code snippet hint. Its label and image come from the hint.
 * Double-clicking runs the view model's InsertCodeSnippetCommand with that hint, and the editor
 * reads CodeSnippetHint when the item is dropped on it.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
	public class InsertCodeSnippetPaletteItemViewModel : PaletteItemViewModel
	{
		private readonly HtmlBuilderEditorViewModel viewModel;
		private readonly ICodeSnippetHint codeSnippetHint;
		private readonly Uri imageUri;

		public InsertCodeSnippetPaletteItemViewModel(HtmlBuilderEditorViewModel viewModel, ICodeSnippetHint codeSnippetHint)
		{
			this.viewModel = viewModel;
			this.codeSnippetHint = codeSnippetHint;
			this.Label = codeSnippetHint.Title;
			// RelativeOrAbsolute accepts either form of address from the hint.
			this.imageUri = new Uri(codeSnippetHint.ImageUri, UriKind.RelativeOrAbsolute);
		}

		public override Uri ImageUri
		{
			get { return imageUri; }
		}

		public override Action DoubleClickAction
		{
			get
			{
				return () => this.viewModel.InsertCodeSnippetCommand.Execute(codeSnippetHint);
			}
		}

		public ICodeSnippetHint CodeSnippetHint
		{
			get { return this.codeSnippetHint; }
		}
	}
}
