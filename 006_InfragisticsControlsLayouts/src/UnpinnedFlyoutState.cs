/*
 * Two flyout states; Shown is zero, so an unset field reads Shown.
 */
namespace Infragistics.Controls.Layouts {
public enum UnpinnedFlyoutState  { 
Shown = 0,
Closed
 }
}
