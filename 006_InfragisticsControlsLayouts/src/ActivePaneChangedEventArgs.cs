using System;
using System.Windows;

namespace Infragistics.Controls.Layouts
{
    /// <summary>
    /// Arguments for <see cref="XamDockManager.ActivePaneChanged"/> event.
    /// </summary>
    public class ActivePaneChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of <see cref="ActivePaneChangedEventArgs"/>
        /// </summary>
        /// <param name="prevPane">Previous active pane.</param>
        /// <param name="newPane">New active pane.</param>
        public ActivePaneChangedEventArgs( ContentPane prevPane, ContentPane newPane )
        {
            // Arguments arrive previous first, then new. Both are stored as given, without null
            // checks, and only derived classes can change them afterwards.
            this.NewPane = newPane;
            this.PreviousPane = prevPane;
        }

        /// <summary>
        /// Gets the previous active pane.
        /// </summary>
        public ContentPane PreviousPane { get; protected set; }
        /// <summary>
        /// Gets the new active pane.
        /// </summary>
        public ContentPane NewPane { get; protected set; }
    }
}
