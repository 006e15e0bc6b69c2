/*
 * Twenty pane commands numbered from zero in declaration order, so inserting a member shifts later
 * values.
 */
namespace Infragistics.Controls.Layouts {
public enum XamDockPaneCommand  { 
Dock = 0,
Float,
AlwaysFloat,
Hide,
Unhide,
Unpin,
OpenUnpinnedPane,
Activate,
Close,
ToggleMaximize,
Maximize,
Restore,
CloseAllButThis,
Select,
DockAsTabbedDocument,
NewHorizontalTabGroup,
NewVerticalTabGroup,
MoveToNextTabGroup,
MoveToPreviousTabGroup,
DockTab
 }
}
