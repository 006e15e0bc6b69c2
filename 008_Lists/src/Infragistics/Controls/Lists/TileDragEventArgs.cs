using System;
using System.Windows;

namespace Infragistics.Controls.Lists
{
    /// <summary>
    /// Event data raised while a tile is dragged over another tile. A handler sets
    /// <see cref="CancelTarget"/> to refuse the drop on <see cref="TargetElement"/>.
    /// </summary>
    public class TileDragEventArgs : EventArgs
    {
        public TileDragEventArgs(UIElement dragElement, UIElement targetElement, UIElement previousTarget)
        {
            this.DragElement = dragElement;
            this.TargetElement = targetElement;
            this.PreviousTarget = previousTarget;
        }

        /// <summary>
        /// Gets the tile being dragged.
        /// </summary>
        public UIElement DragElement { get; private set; }

        /// <summary>
        /// Gets the tile under the pointer, or null.
        /// </summary>
        public UIElement TargetElement { get; private set; }

        /// <summary>
        /// Gets the tile that was under the pointer before, or null.
        /// </summary>
        public UIElement PreviousTarget { get; private set; }

        /// <summary>
        /// Gets or sets whether the drop on <see cref="TargetElement"/> is refused.
        /// </summary>
        public bool CancelTarget { get; set; }
    }
}
