using System.Windows;

namespace Infragistics.Controls.Layouts
{
    /// <summary>
    /// Argument supplied to the <see cref="XamDockManager.ActivePaneChanging"/> event.
    /// </summary>
    public class ActivePaneChangingEventArgs : Infragistics.CancellableEventArgs
    {
        /// <summary>
        /// Initialize a new instance of <see cref="ActivePaneChangingEventArgs"/>.
        /// </summary>
        /// <param name="prevPane">Previous active pane.</param>
        /// <param name="newPane">New active pane.</param>
        public ActivePaneChangingEventArgs( ContentPane prevPane, ContentPane newPane )
        {
            // Same argument order as ActivePaneChangedEventArgs: previous pane, then new.
            // Cancellation comes from CancellableEventArgs, and only derived classes can reassign
            // the panes.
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
