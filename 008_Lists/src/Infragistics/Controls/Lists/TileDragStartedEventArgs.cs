using System;
using System.Windows;

namespace Infragistics.Controls.Lists
{
    /// <summary>
    /// Event data raised when a tile drag starts. A handler can end it at once with
    /// <see cref="Primitives.TilePanel.StopDrag"/>.
    /// </summary>
    public class TileDragStartedEventArgs : EventArgs
    {
        public TileDragStartedEventArgs(UIElement dragElement)
        {
            this.DragElement = dragElement;
        }

        /// <summary>
        /// Gets the tile being dragged.
        /// </summary>
        public UIElement DragElement { get; private set; }
    }
}
