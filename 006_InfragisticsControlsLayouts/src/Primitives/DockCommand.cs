using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace Infragistics.Controls.Layouts.Primitives
{
    #region DockCommand class
    /// <summary>
    /// Represents a command to dock a <see cref="PaneBase"/> object to all available dock positions.
    /// </summary>
    public class DockCommand : XamDockPaneCommandBase
	{
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="pane"></param>
        protected override void ExecuteCommand(PaneBase pane)
		{
			if ( pane != null )
				pane.DockPaneInternal();
		}

		protected override bool CanExecuteCommand(PaneBase pane)
		{
            // A pane that cannot dock itself may still dock through its owner, checked recursively
            // up the owner chain.
            bool execute = pane != null && pane.SupportsDocking;

            // When pane is null, execute is false and the owner check below is skipped, so this
            // check needs a non-null pane.
            if (!execute && pane != null && pane.OwnerPane != null)
                execute = CanExecute(pane.OwnerPane);

            return execute;
		}
	} 
    #endregion //DockCommand

    #region DockTabCommand
    ///<summary>
    ///Represents a command that docks a <see cref="TabGroupPane"/>
    ///</summary>
    public class DockTabCommand : XamDockPaneCommandBase
    {
        protected override void ExecuteCommand(PaneBase pane)
        {
            var tabGroupPane = pane as TabGroupPane;
            if (tabGroupPane != null)
                tabGroupPane.DockPane();
        }

        protected override bool CanExecuteCommand(PaneBase pane)
        {
            bool execute = pane != null && pane.SupportsDocking;

            // Only a tab group defers to its owner; other panes that don't support docking stay
            // disabled. A null pane passes the "is" test as false.
            if (!execute && pane is TabGroupPane)
                execute = CanExecute(pane.OwnerPane);

            return execute;
        }
    }
    #endregion //DockTabCommand


    #region FloatCommand class
    /// <summary>
    /// Represents a command to allow a <see cref="PaneBase"/> object to float, but only if the state of the pane if it supports floating.
    /// </summary>
    public class FloatCommand : XamDockPaneCommandBase
	{
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="pane"></param>
        protected override void ExecuteCommand(PaneBase pane)
		{
			if ( pane != null )
				pane.FloatPane();
		}

		protected override bool CanExecuteCommand(PaneBase pane)
		{
			return pane != null && pane.SupportsFloating;
		}
	} 
    #endregion //FloatCommand

    #region AlwaysFloatCommand class
    /// <summary>
    /// Represents a command to allow a <see cref="PaneBase"/> object to float, regardless of whether the state of the pane if it supports floating.
    /// </summary>
    public class AlwaysFloatCommand : XamDockPaneCommandBase
    {
        protected override void ExecuteCommand(PaneBase pane)
        {
            if (pane != null)
                pane.FloatPane();
        }

        /// <summary>
        /// Unlike FloatCommand, SupportsFloating is not consulted; any non-null pane qualifies.
        /// </summary>
        protected override bool CanExecuteCommand(PaneBase pane)
        {
            return pane != null;
        }
    }
    #endregion //AlwaysFloatCommand

    #region UnpinCommand class
    /// <summary>
    /// Represents a command to unpin a pane.
    /// </summary>
    public class UnpinCommand : XamDockPaneCommandBase
	{
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="pane"></param>
        protected override void ExecuteCommand(PaneBase pane)
		{
			if ( pane != null )
				pane.UnpinPane();
		}

		protected override bool CanExecuteCommand(PaneBase pane)
		{
			return pane != null && pane.SupportsUnpinning;
		}
    } 
    #endregion //UnpinCommand

    #region OpenUnpinnedPaneCommand class
    /// <summary>
    /// Represents a command to display an unpinned <see cref="ContentPane"/> object
    /// /// </summary>
    public class OpenUnpinnedPaneCommand : XamDockPaneCommandBase
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="pane"></param>
        protected override void ExecuteCommand(PaneBase pane)
        {
            ContentPane contentPane = pane as ContentPane;

            if (contentPane != null)
                contentPane.FlyoutState = UnpinnedFlyoutState.Shown;
        }

        protected override bool CanExecuteCommand(PaneBase pane)
        {
            ContentPane contentPane = pane as ContentPane;

            // Enabled only for an unpinned content pane whose flyout is fully closed, so it never
            // reopens a flyout already shown.
            return contentPane != null &&
                !contentPane.IsPinned &&
                contentPane.FlyoutState == UnpinnedFlyoutState.Closed;
        }
    }
    #endregion //OpenUnpinnedPaneCommand

    #region HideCommand class
    /// <summary>
    /// Represents a command to hide the pane.
    /// </summary>
    public class HideCommand : XamDockPaneCommandBase
	{
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="pane"></param>
        protected override void ExecuteCommand(PaneBase pane)
		{
			if ( pane != null )
				pane.ClosePane();
		}

		protected override bool CanExecuteCommand(PaneBase pane)
		{
			// Only a visible pane can be hidden; a collapsed pane is left to UnhideCommand.
			if ( pane != null && pane.Visibility == Visibility.Visible )
			{
                TabGroupPane tabGroupPane = pane as TabGroupPane;
                // A docked tab group closes just its selected pane, so only that pane's AllowClose
                // matters. A docked group with no selection falls through to true.
                if (tabGroupPane != null && !tabGroupPane.IsFloating)
                {
                    if (tabGroupPane.SelectedPane != null)
                        return tabGroupPane.SelectedPane.AllowClose;
                }
                else
                {
                    // Floating tab groups and other panes close all their content panes, so a
                    // single pane that refuses closing blocks the whole command.
                    var panes = pane.GetAllContentPanes(pane, false);

                    foreach (var p in panes)
                    {
                        if (!p.AllowClose)
                            return false;
                    }
                }

                return true;
			}

			return false;
		}
    } 
    #endregion //HideCommand

    #region ActivateCommand class
    /// <summary>
    /// Represents a command to activate the pane.
    /// </summary>
    public class ActivateCommand : XamDockPaneCommandBase
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="pane"></param>
        protected override void ExecuteCommand(PaneBase pane)
        {
            if (pane != null)
                pane.Activate();
        }

        protected override bool CanExecuteCommand(PaneBase pane)
        {
            return pane != null;
        }
    }
    #endregion //ActivateCommand

    #region UnhideCommand class
    /// <summary>
    /// Represents a command to unhide the pane.
    /// </summary>
    public class UnhideCommand : XamDockPaneCommandBase
	{
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="pane"></param>
        protected override void ExecuteCommand(PaneBase pane)
		{
			if ( pane != null )
				pane.OpenPane();
		}

		protected override bool CanExecuteCommand(PaneBase pane)
		{
			return pane != null && pane.Visibility == Visibility.Collapsed;
		}
    } 
    #endregion //UnhideCommand

    #region MaximizePaneCommand class
    /// <summary>
    /// Represents a command to maximize the pane.
    /// </summary>
    public class MaximizePaneCommand : XamDockPaneCommandBase
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="pane"></param>
        protected override void ExecuteCommand(PaneBase pane)
        {
            if (pane != null)
                pane.IsMaximized = true;
        }

        protected override bool CanExecuteCommand(PaneBase pane)
        {
            // Maximizing applies only to floating panes that are not already maximized.
            return pane != null && pane.IsFloating && !pane.IsMaximized;
        }
    } 
    #endregion //MaximizePaneCommand

    #region RestorePaneCommand class
    /// <summary>
    /// Represents a command to restore the pane from a maximized state.
    /// </summary>
    public class RestorePaneCommand : XamDockPaneCommandBase
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="pane"></param>
        protected override void ExecuteCommand(PaneBase pane)
        {
            if (pane != null)
                pane.IsMaximized = false;
        }

        protected override bool CanExecuteCommand(PaneBase pane)
        {
            // Restore has no floating check, so any maximized pane qualifies.
            return pane != null && pane.IsMaximized;
        }
    } 
    #endregion //RestorePaneCommand

    #region ToggleMaximizePaneCommand class
    /// <summary>
    /// Represents a command to toggle the state of the pane.
    /// </summary>
    public class ToggleMaximizePaneCommand : XamDockPaneCommandBase
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="pane"></param>
        protected override void ExecuteCommand(PaneBase pane)
        {
            if (pane != null)
                pane.IsMaximized = !pane.IsMaximized;
        }

        protected override bool CanExecuteCommand(PaneBase pane)
        {
            // Toggling is offered for any floating pane whatever its current maximized state.
            return pane != null && pane.IsFloating;
        }
    } 
    #endregion //ToggleMaximizePaneCommand

    #region SelectCommand class
    /// <summary>
    /// Represents a command to set the <see cref="TabGroupPane.SelectedPane"/> in the parent container.
    /// </summary>
    public class SelectCommand : XamDockPaneCommandBase
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="pane"></param>
        protected override void ExecuteCommand(PaneBase pane)
        {
            if (pane != null)
            {
                ContentPane contentPane = pane as ContentPane;
                // A pane whose owner is not a tab group is left unchanged. A non-content pane sets
                // the selection to null.
                TabGroupPane tabGroupPane = pane.OwnerPane as TabGroupPane;

                if (tabGroupPane != null)
                    tabGroupPane.SelectedPane = contentPane;
            }
        }

        protected override bool CanExecuteCommand(PaneBase pane)
        {
            return pane != null;
        }
    }
    #endregion //SelectCommand

    #region CloseAllButThisCommand class
    /// <summary>
    /// Closes all panes except for the current pane.
    /// </summary>
    public class CloseAllButThisCommand : XamDockPaneCommandBase
    {
        protected override void ExecuteCommand(PaneBase pane)
        {
            if (pane != null && pane.XamDockManager != null)
            {
                var host = pane.XamDockManager.DocumentContentHost;

                if (host != null)
                {
                    // Both levels are copied into lists first because closing panes can change the
                    // live collections while they are being walked.
                    var tabGroupPaneList = new List<TabGroupPane>(host.Panes);

                    foreach (var tabGroupPane in tabGroupPaneList)
                    {
                        var contentPaneList = new List<ContentPane>(tabGroupPane.Panes);

                        foreach (var contentPane in contentPaneList)
                        {
                            if (contentPane != pane)
                                contentPane.ClosePane();
                        }
                    }
                }
            }
        }

        protected override bool CanExecuteCommand(PaneBase pane)
        {
            if (pane != null && pane.XamDockManager != null)
            {
                var host = pane.XamDockManager.DocumentContentHost;

                if (host != null)
                {
                    // Enabled when there is something else to close: more than one tab group, or
                    // one group with two or more panes. Example: one group with one pane gives
                    // false.
                    if ((host.Panes.Count > 1)
                        || (host.Panes.Count == 1 && host.Panes[0].Panes.Count > 1))
                        return true;
                }
            }

            return false;
        }
    }
    #endregion //CloseAllButThisCommand

    #region DockAsTabbedDocumentCommand class
    /// <summary>
    /// Docks a content pane in a DocumentContentHost.
    /// </summary>
    public class DockAsTabbedDocumentCommand : XamDockPaneCommandBase
    {
        protected override void ExecuteCommand(PaneBase pane)
        {
            // Execute repeats the check itself, so a direct call with an unsuitable pane does
            // nothing instead of moving it.
            if (this.CanExecute(pane))
                pane.DockAsTabbedDocument();
        }

        protected override bool CanExecuteCommand(PaneBase pane)
        {
            // A document host must exist; content panes must also allow being placed in it.
            if (pane != null && pane.XamDockManager != null && pane.XamDockManager.DocumentContentHost != null)
            {
                ContentPane contentPane = pane as ContentPane;
                if (contentPane != null && !contentPane.AllowInDocumentHost)
                    return false;

                ContainerPane container = pane.OwnerPane;
                // Only panes not already inside the document host qualify; an ownerless pane
                // counts as outside.
                if (container == null || container.DocumentContentHost == null)
                    return true;
            }

            return false;
        }
    } 
    #endregion //DockAsTabbedDocumentCommand

    #region NewHorizontalTabGroupCommand class
    /// <summary>
    /// Moves a pane to a new horizontal tab group.
    /// </summary>
    public class NewHorizontalTabGroupCommand : XamDockPaneCommandBase
    {
        protected override void ExecuteCommand(PaneBase pane)
        {
            // Rechecking here guarantees OwnerPane is a tab group in the document host before it
            // is dereferenced below.
            if (this.CanExecuteCommand(pane))
            {
                var host = pane.OwnerPane.DocumentContentHost;

                host.Orientation = Orientation.Horizontal;

                var newTabGroupPane = new TabGroupPane();
                // The new group goes right after the pane's current group. Example: owner at index
                // 1 inserts the new group at 2.
                int index = host.Panes.IndexOf(pane.OwnerPane as TabGroupPane);
                host.Panes.Insert(index + 1, newTabGroupPane);

                // The pane leaves its old group before joining the new one, since it can have only
                // one owner.
                pane.OwnerPane.RemovePane(pane);
                newTabGroupPane.AddPane(pane);
            }
        }

        protected override bool CanExecuteCommand(PaneBase pane)
        {
            if (pane != null && pane is ContentPane && pane.XamDockManager != null && pane.XamDockManager.DocumentContentHost != null)
            {
                // The owner must keep at least one pane after the move, so a group holding a
                // single pane is not split.
                if (pane.OwnerPane is TabGroupPane && ((TabGroupPane)pane.OwnerPane).DocumentContentHost != null &&
                    ((TabGroupPane)pane.OwnerPane).GetPanes().Count > 1)
                    return true;
            }

            return false;
        }
    }
    #endregion //NewHorizontalTabGroupCommand

    #region NewVerticalTabGroupCommand class
    /// <summary>
    /// Moves a pane to a new vertical tab group.
    /// </summary>
    public class NewVerticalTabGroupCommand : XamDockPaneCommandBase
    {
        protected override void ExecuteCommand(PaneBase pane)
        {
            if (this.CanExecuteCommand(pane))
            {
                var host = pane.OwnerPane.DocumentContentHost;

                host.Orientation = Orientation.Vertical;

                var newTabGroupPane = new TabGroupPane();
                int index = host.Panes.IndexOf(pane.OwnerPane as TabGroupPane);
                // Same placement as the horizontal case: the new group is inserted directly after
                // the owner group.
                host.Panes.Insert(index + 1, newTabGroupPane);

                pane.OwnerPane.RemovePane(pane);
                newTabGroupPane.AddPane(pane);
            }
        }

        protected override bool CanExecuteCommand(PaneBase pane)
        {
            if (pane != null && pane is ContentPane && pane.XamDockManager != null && pane.XamDockManager.DocumentContentHost != null)
            {
                if (pane.OwnerPane is TabGroupPane && ((TabGroupPane)pane.OwnerPane).DocumentContentHost != null &&
                    ((TabGroupPane)pane.OwnerPane).GetPanes().Count > 1)
                    return true;
            }

            return false;
        }
    }
    #endregion //NewVerticalTabGroupCommand

    #region MoveToNextTabGroupCommand class
    /// <summary>
    /// Moves a pane to the next tab group.
    /// </summary>
    public class MoveToNextTabGroupCommand : XamDockPaneCommandBase
    {
        protected override void ExecuteCommand(PaneBase pane)
        {
            if (this.CanExecuteCommand(pane))
            {
                var tabGroupPane = pane.OwnerPane as TabGroupPane;
                var host = tabGroupPane.DocumentContentHost;

                // The index is read before removal, because removing the last pane may drop the
                // emptied group and shift later groups down.
                int index = host.Panes.IndexOf(tabGroupPane);

                pane.RemoveFromContainer();

                if (tabGroupPane.Panes.Count == 0)
                {
                    // If the old group emptied and was removed, the next group now sits at the old
                    // index. Example: groups A,B,C, moving A's only pane, index 0 becomes -1, so
                    // C... target is Panes[0], formerly B.
                    index--;
                }

                host.Panes[index + 1].AddPane(pane);
            }
        }

        protected override bool CanExecuteCommand(PaneBase pane)
        {
            if (pane != null && pane is ContentPane && pane.XamDockManager != null && pane.XamDockManager.DocumentContentHost != null)
            {
                var tabGroupPane = pane.OwnerPane as TabGroupPane;

                if (tabGroupPane != null && tabGroupPane.DocumentContentHost != null &&
                    tabGroupPane.DocumentContentHost.Panes.Count > 1)
                {
                    int index = tabGroupPane.DocumentContentHost.Panes.IndexOf(tabGroupPane);

                    // The last group has no next group to move into.
                    if (index != tabGroupPane.DocumentContentHost.Panes.Count - 1)
                        return true;
                }
            }

            return false;
        }
    }
    #endregion //MoveToNextTabGroupCommand

    #region MoveToPreviousTabGroupCommand class
    /// <summary>
    /// Moves a pane to the previous tab group.
    /// </summary>
    public class MoveToPreviousTabGroupCommand : XamDockPaneCommandBase
    {
        protected override void ExecuteCommand(PaneBase pane)
        {
            if (this.CanExecuteCommand(pane))
            {
                var tabGroupPane = pane.OwnerPane as TabGroupPane;
                var host = tabGroupPane.DocumentContentHost;
                int index = host.Panes.IndexOf(tabGroupPane);

                pane.RemoveFromContainer();

                // Moving backward, a removed empty group lies after the target, so index - 1 stays
                // valid without adjustment.
                host.Panes[index - 1].AddPane(pane);
            }
        }

        protected override bool CanExecuteCommand(PaneBase pane)
        {
            if (pane != null && pane is ContentPane && pane.XamDockManager != null && pane.XamDockManager.DocumentContentHost != null)
            {
                var tabGroupPane = pane.OwnerPane as TabGroupPane;

                if (tabGroupPane != null && tabGroupPane.DocumentContentHost != null &&
                    tabGroupPane.DocumentContentHost.Panes.Count > 1)
                {
                    int index = tabGroupPane.DocumentContentHost.Panes.IndexOf(tabGroupPane);

                    // The first group has no previous group.
                    if (index != 0)
                        return true;
                }
            }

            return false;
        }
    }
    #endregion //MoveToPreviousTabGroupCommand


}
