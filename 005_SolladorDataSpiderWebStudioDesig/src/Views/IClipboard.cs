/*
 * Generic clipboard contract. Copy takes items, and Cut also takes the source container, which is
 * exposed as CutFrom.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	public interface IClipboard<TContainer, TItem> where TContainer : class
	{
		TItem[] Items { get; }
		TContainer CutFrom { get; }
		void Clear();
		void Copy(TItem[] items);
		void Cut(TContainer cutFrom, TItem[] items);
		void ClearCutFrom();
	}
}
