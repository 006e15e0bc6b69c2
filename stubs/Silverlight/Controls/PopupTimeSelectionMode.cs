// Stands in for the Silverlight toolkit: System.Windows.Controls.PopupTimeSelectionMode, as the parts call it.
namespace System.Windows.Controls
{
    /// <summary>What the time picker's drop-down lets the user pick.</summary>
    public enum PopupTimeSelectionMode
    {
        HoursAndMinutesOnly,
        AllowSecondsSelection,
    }
}
