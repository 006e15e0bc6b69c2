// Stands in for Infragistics' WindowStateChangingEventArgs (cancellable) and
// WindowStateChangedEventArgs of a XamDialogWindow.
using System;

namespace Infragistics.Controls.Interactions
{
    public class WindowStateChangingEventArgs : CancellableEventArgs
    {
        public WindowStateChangingEventArgs(WindowState currentWindowState, WindowState newWindowState)
        {
            this.CurrentWindowState = currentWindowState;
            this.NewWindowState = newWindowState;
        }

        public WindowState CurrentWindowState { get; private set; }

        public WindowState NewWindowState { get; private set; }
    }

    public class WindowStateChangedEventArgs : EventArgs
    {
        public WindowStateChangedEventArgs(WindowState newWindowState)
        {
            this.NewWindowState = newWindowState;
        }

        public WindowState NewWindowState { get; private set; }
    }
}
