/*
 * Owner that an editor view model can be removed from.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	public interface IEditorViewModelContainer
	{
		void RemoveEditorViewModel(IEditorViewModel viewModel);
	}
}
