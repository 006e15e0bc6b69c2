/*
 * Code-behind for the tree that lists one category's palette items. Drag-over and drop events go
 * to the nearest ancestor of the drop target that implements IToolPaletteItemDropTarget. Mouse
 * button events on tree panels pass through a MouseClickManager, whose double click runs the
 * item's DoubleClickAction. F2 starts label editing for editable items. Dispose unhooks the
 * double-click handler and clears the DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Infragistics.DragDrop;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette {
	public partial class ToolPaletteTreeView : UserControl, IDisposable {
		private MouseClickManager mouseClickManager;

		public ToolPaletteTreeView() {
			InitializeComponent();
			mouseClickManager = new MouseClickManager(this, 500);
			mouseClickManager.DoubleClick += OnItemDoubleClicked;
		}

		public void Dispose() {
			mouseClickManager.DoubleClick -= OnItemDoubleClicked;
			this.DataContext = null;
			GC.SuppressFinalize(this);
		}

		private void OnDragSourceDrop(object sender, DropEventArgs e) {
			// Casts the event to DragDropEventArgs and searches upward from its DropTarget with
			// ControlUtil.FindParent; if no ancestor matches, the drop is ignored.
			IToolPaletteItemDropTarget target = (IToolPaletteItemDropTarget) ControlUtil.FindParent(
				((DragDropEventArgs) e).DropTarget, obj => obj is IToolPaletteItemDropTarget);
			if (target != null) {
				target.OnToolPaletteItemDropped(new PalletItemDropEventArgs(e));
			}
		}

		private void OnDragSourceDrapOver(object sender, DragDropMoveEventArgs e) {
			// Same upward search as the drop handler, forwarding drag-over so the target can react
			// while the item moves.
			IToolPaletteItemDropTarget target = (IToolPaletteItemDropTarget) ControlUtil.FindParent(
				((DragDropEventArgs) e).DropTarget, obj => obj is IToolPaletteItemDropTarget);
			if (target != null) {
				target.OnToolPaletteItemDragOver(new PalletItemDragEventArgs(e));
			}
		}

		private void TreeItemPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			// Both button-down and button-up are handed to the manager, which decides when
			// DoubleClick fires.
			mouseClickManager.HandleMouseLeftButtonDown(sender, e);
		}



		private void TreeItemPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
			mouseClickManager.HandleMouseLeftButtonUp(sender, e);
		}

		// Nodeのパネルをダブルクリックした
		private void OnItemDoubleClicked(object sender, MouseButtonEventArgs e) {
			// sender is cast to TreeItemPanel and its DataContext to PaletteItemViewModel; items
			// without a DoubleClickAction do nothing.
			Action doubleClickAction = ((PaletteItemViewModel) ((TreeItemPanel) sender).DataContext).DoubleClickAction;
			if (doubleClickAction != null) {
				doubleClickAction();
			}
		}

		private void TreeItemPanel_KeyDown(object sender, KeyEventArgs e) {
			if (e.Key == Key.F2) {
				// Acts on the tree's active item rather than the panel that raised the key; items
				// that are not editable, such as a subcategory built with editable false, are
				// ignored.
				PaletteItemViewModel paletteItemViewModel = ItemsTree.ActiveItem as PaletteItemViewModel;
				if (paletteItemViewModel != null && paletteItemViewModel.IsEditable) {
					paletteItemViewModel.StartEditing();
				}
			}
		}
	}
}
