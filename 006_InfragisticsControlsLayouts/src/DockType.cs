/*
 * Fourteen drop targets (split, insert and tab variants), numbered from zero.
 */
namespace Infragistics.Controls.Layouts {
public enum DockType  { 
SplitLeft = 0,
SplitRight,
SplitBottom,
SplitTop,
InsertLeft,
InsertRight,
InsertBottom,
InsertTop,
Tab,
TabTop,
TabLeft,
TabRight,
TabBottom,
TabInsert
 }
}
