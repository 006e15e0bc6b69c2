/*
 * Code-behind for the palette control. Each category becomes one outlook bar group, with the
 * category name as header and a ToolPaletteTreeView bound to the category's Items as content.
 * Clear disposes those tree views before removing all groups, and Dispose just calls Clear.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette {
	public partial class ToolPalette : UserControl {
		public ToolPalette() {
			InitializeComponent();
		}

		public void Clear() {
			foreach (var group in xamWebOutlookBar.Groups) {
				var c = group.Content;
				if (c is ToolPaletteTreeView) {
					ToolPaletteTreeView t = (ToolPaletteTreeView) c;
					t.Dispose();
				}
			}
			xamWebOutlookBar.Groups.Clear();
		}

		public void AddCategory(PaletteItemCategoryViewModel category) {
			var item = new Infragistics.Controls.Menus.OutlookBarGroup();
			var tree = new ToolPaletteTreeView();
			// Binds directly to the category's ObservableCollection, so later adds and removes
			// show up in the tree.
			tree.ItemsTree.ItemsSource = category.Items;
			item.Header = category.Name;
			item.Content = tree;
			xamWebOutlookBar.Groups.Add(item);
		}

		public void Dispose() {
			Clear();
		}
	}
}
