/*
 * Wraps an Infragistics drop event for a tool-palette item. It exposes the dropped item's view
 * model, the drop target, and the pointer position relative to a given element.
 */
using System;
using System.Windows;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Infragistics.DragDrop;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette
{
    public class PalletItemDropEventArgs : EventArgs
    {
        private readonly DropEventArgs original;

        public PalletItemDropEventArgs(DropEventArgs original)
        {
            this.original = original;
        }

        public PaletteItemViewModel PaletteItem
        {
            // The cast requires the drag source to be a TreeItemPanel. The as-cast gives null when
            // its DataContext is not a PaletteItemViewModel.
            get { return ((TreeItemPanel) original.DragSource).DataContext as PaletteItemViewModel; }
        }

        public Point GetPosition(UIElement uiElement)
        {
            // GetPosition is reached through a cast to DragDropMoveEventArgs, so the wrapped drop
            // event must be of that type at runtime.
            return ((DragDropMoveEventArgs) original).GetPosition(uiElement);
        }

        public UIElement DropTarget
        {
            get { return original.DropTarget; }
        }
    }
}
