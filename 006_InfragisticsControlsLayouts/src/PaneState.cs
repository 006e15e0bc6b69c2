/*
 * Three states; Float is zero, so an unset PaneState reads Float.
 */
namespace Infragistics.Controls.Layouts {
public enum PaneState  { 
Float = 0,
Dock,
DockAsTabbedDocument
 }
}
