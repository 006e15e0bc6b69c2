/*
 * ActivePane is zero, so an unset PaneActionBehavior field reads as ActivePane.
 */
namespace Infragistics.Controls.Layouts {
public enum PaneActionBehavior  { 
ActivePane = 0,
AllPanes
 }
}
