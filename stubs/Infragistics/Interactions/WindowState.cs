// Stands in for Infragistics' WindowState of a XamDialogWindow.
namespace Infragistics.Controls.Interactions
{
    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized,
        Hidden,
        Closed
    }
}
