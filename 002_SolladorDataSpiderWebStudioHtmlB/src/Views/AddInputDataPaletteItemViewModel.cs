/*
 * Palette item that adds input data to the HTML builder editor. Double-clicking it runs the owning
 * editor view model's AddInputDataCommand with a null parameter.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
	public class AddInputDataPaletteItemViewModel : PaletteItemViewModel
	{
		private readonly HtmlBuilderEditorViewModel viewModel;

		public AddInputDataPaletteItemViewModel(HtmlBuilderEditorViewModel viewModel)
		{
			this.viewModel = viewModel;
			this.Label = "入力データの追加";
		}

		public override Uri ImageUri
		{
			get { return new Uri("/WebStudio.HtmlBuilder;component/Images/InsertDataComponent_small.png", UriKind.RelativeOrAbsolute); }
		}

		public override Action DoubleClickAction
		{
			get { return AddInputData; }
		}

		public void AddInputData()
		{
			// The view model's AddInputDataCommand getter builds a new command object on every
			// read, so each double-click runs a fresh instance.
			this.viewModel.AddInputDataCommand.Execute(null);
		}
	}
}
