/*
 * Two maximize targets: DockManager is zero, so it is the default.
 */
namespace Infragistics.Controls.Layouts {
public enum MaximizeType  { 
DockManager = 0,
RootVisual
 }
}
