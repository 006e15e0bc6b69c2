using System;
using System.Windows;

namespace Infragistics.Controls.Lists
{
    /// <summary>
    /// Event data raised when a tile drag ends, dropped or cancelled.
    /// </summary>
    public class TileDragCompletedEventArgs : EventArgs
    {
        public TileDragCompletedEventArgs(UIElement dragElement, UIElement targetElement)
        {
            this.DragElement = dragElement;
            this.TargetElement = targetElement;
        }

        /// <summary>
        /// Gets the tile that was dragged.
        /// </summary>
        public UIElement DragElement { get; private set; }

        /// <summary>
        /// Gets the tile it was dropped on, or null.
        /// </summary>
        public UIElement TargetElement { get; private set; }
    }
}
