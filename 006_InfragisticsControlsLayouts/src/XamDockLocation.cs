/*
 * Four sides from zero, ordered Left, Top, Right, Bottom, unlike ResizeType's order.
 */
namespace Infragistics.Controls.Layouts {
public enum XamDockLocation  { 
Left = 0,
Top,
Right,
Bottom
 }
}
