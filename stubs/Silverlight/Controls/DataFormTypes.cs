// Stands in for the Silverlight toolkit: the DataForm's enumerations and event arguments, as the
// parts call them.
using System.ComponentModel;

namespace System.Windows.Controls
{
    /// <summary>Whether the form shows its item, edits it, or edits a new one.</summary>
    public enum DataFormMode
    {
        ReadOnly,
        Edit,
        AddNew,
    }

    /// <summary>Which command buttons the form shows.</summary>
    [Flags]
    public enum DataFormCommandButtonsVisibility
    {
        None = 0,
        Add = 1,
        Delete = 2,
        Edit = 4,
        Commit = 8,
        Cancel = 16,
    }

    /// <summary>How an edit ends.</summary>
    public enum DataFormEditAction
    {
        Commit,
        Cancel,
    }

    public class DataFormAddingNewItemEventArgs : CancelEventArgs
    {
    }

    /// <summary>An edit about to end; cancelling keeps the form editing.</summary>
    public class DataFormEditEndingEventArgs : CancelEventArgs
    {
        internal DataFormEditEndingEventArgs(DataFormEditAction editAction)
        {
            EditAction = editAction;
        }

        public DataFormEditAction EditAction { get; private set; }
    }

    /// <summary>An edit has ended, kept or dropped.</summary>
    public class DataFormEditEndedEventArgs : EventArgs
    {
    }

    /// <summary>The form's content has been built for its current mode.</summary>
    public class DataFormContentLoadEventArgs : EventArgs
    {
    }
}
