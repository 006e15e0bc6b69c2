/*
 * Eight resize directions from zero: the four edges, then the four corners.
 */
namespace Infragistics.Controls.Layouts {
public enum ResizeType  { 
Top = 0,
Bottom,
Left,
Right,
TopLeft,
BottomRight,
TopRight,
BottomLeft
 }
}
