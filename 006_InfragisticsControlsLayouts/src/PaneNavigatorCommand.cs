/*
 * Two commands; Open is zero, so it is the default.
 */
namespace Infragistics.Controls.Layouts {
public enum PaneNavigatorCommand  { 
Open = 0,
Close
 }
}
