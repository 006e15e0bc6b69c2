using System;
using System.Windows;

namespace Infragistics.Controls.Layouts
{
    /// <summary>
    /// Event arguments used for notifications of events associated with <see cref="PaneBase"/>
    /// </summary>
    public class PaneEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of <see cref="PaneEventArgs"/>.
        /// </summary>
        public PaneEventArgs( PaneBase pane )
        {
            // Pane is stored as given, without a null check. Only derived classes can replace it,
            // through the protected setter.
            this.Pane = pane;
        }

        /// <summary>
        /// The pane that is associtated with the event.
        /// </summary>
        public PaneBase Pane { get; protected set; }
    }

    /// <summary>
    /// A cancellable event args object to be associated with an event raised in relation to a Pane.
    /// </summary>
    public class CancellablePaneEventArgs : Infragistics.CancellableEventArgs
    {
        /// <summary>
        /// Initialize a new instance of <see cref="CancellablePaneEventArgs"/>
        /// </summary>
        /// <param name="pane">The pane related to the event.</param>
        public CancellablePaneEventArgs( PaneBase pane )
        {
            // Same contract as PaneEventArgs, with cancellation coming from CancellableEventArgs.
            this.Pane = pane;
        }

        /// <summary>
        /// The pane that is associated with the event.
        /// </summary>
        public PaneBase Pane { get; protected set; }
    }
}
