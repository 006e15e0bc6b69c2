/*
 * Eight locations; Unknown is zero, so an unset field reads Unknown.
 */
namespace Infragistics.Controls.Layouts {
public enum PaneLocation  { 
Unknown = 0,
DockedLeft,
DockedRight,
DockedTop,
DockedBottom,
Floating,
Unpinned,
Document
 }
}
