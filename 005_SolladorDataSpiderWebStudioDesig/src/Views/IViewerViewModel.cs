namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	/// <summary>
	/// View model of a designer pane that views the designer's state (explorer, inspector, palette,
	/// logs...). Such a pane's view model is the active designer part when the pane is active.
	/// </summary>
	public interface IViewerViewModel : IDesignerPartViewModel
	{
	}
}
