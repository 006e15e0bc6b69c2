/*
 * TreeItemInfo gives a tree item's Y position, either raw or transformed relative to another
 * element. IMappingTreeView reports the position of the visible item at an index through a
 * callback. It also handles the Infragistics drag-leave, drag-over and drop events on tree items.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Infragistics.DragDrop;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema {
	public interface TreeItemInfo {
        double Y { get; }
            
        double GetTransformedY(UIElement element);
    }

    public interface IMappingTreeView {

        void GetVisibleTreeItemPosition(int index, UIElement parent, Action<Point> callback);

        void OnTreeItemDragLeave(object sender, DragDropEventArgs e);

        void OnTreeItemDragOver(object sender, DragDropMoveEventArgs e);

        void OnTreeItemDrop(object sender, DropEventArgs e);
    }
}
