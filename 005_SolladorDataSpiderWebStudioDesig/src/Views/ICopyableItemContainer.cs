/*
 * Container side of copy and paste. The Can* checks gate each edit action, and CanPaste is told
 * whether the items came from a cut.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	public interface ICopyableItemContainer<TItem>
	{
		bool CanCopy();
		bool CanCut();
		bool CanDelete();
		bool CanPaste(TItem[] nodes, bool fromCut);
		TItem[] GetCopyableItems();
		void Paste(TItem[] nodes);
		void Delete(TItem[] nodes);
		void DeleteSelectedItems();
		TItem[] GetSelectedItems();
	}
}
