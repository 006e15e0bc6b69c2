using System;
using System.Windows;

namespace Infragistics.Controls.Lists
{
    /// <summary>
    /// Event data raised for each tile whose <see cref="TileState"/> changes.
    /// </summary>
    public class TileStateChangingEventArgs : EventArgs
    {
        public TileStateChangingEventArgs(UIElement element, TileState newState)
        {
            this.Element = element;
            this.NewState = newState;
        }

        /// <summary>
        /// Gets the tile.
        /// </summary>
        public UIElement Element { get; private set; }

        /// <summary>
        /// Gets the state the tile takes.
        /// </summary>
        public TileState NewState { get; private set; }
    }
}
