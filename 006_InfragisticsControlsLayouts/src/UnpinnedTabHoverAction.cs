/*
 * Flyout is zero and the default; None, valued one, is the alternative.
 */
namespace Infragistics.Controls.Layouts {
public enum UnpinnedTabHoverAction  { 
Flyout = 0,
None
 }
}
