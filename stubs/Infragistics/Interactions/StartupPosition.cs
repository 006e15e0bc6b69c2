// Stands in for Infragistics' StartupPosition: where a XamDialogWindow first appears in its container.
namespace Infragistics.Controls.Interactions
{
    public enum StartupPosition
    {
        Center,
        CenterOwner,
        CenterScreen,
        Manual
    }
}
