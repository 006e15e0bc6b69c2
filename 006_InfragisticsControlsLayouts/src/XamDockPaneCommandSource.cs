/*
 * Maps a XamDockPaneCommand value to a new command object from the Primitives namespace each time
 * the command source resolves its command. ResolveCommand starts from CommandType and switches to
 * AlternateCommandType when Control is held at that moment and an alternate is set. The returned
 * commands get their pane from the command parameter through XamDockPaneCommandBase, which calls
 * their CanExecuteCommand and ExecuteCommand only for a PaneBase.
 */
using System.Windows.Input;

namespace Infragistics.Controls.Layouts
{
    /// <summary>
    /// Represents a command source for a <see cref="XamDockPaneCommand"/>.
    /// </summary>
    public class XamDockPaneCommandSource : CommandSource
    {
        #region Properties

        #region CommandType
        /// <summary>
        /// Gets/sets the type of the command.
        /// </summary>
        public XamDockPaneCommand CommandType { get; set; }
        #endregion //CommandType

        #region AlternateCommandType
        /// <summary>
        /// Gets/sets the type of the command to execute when the alternate modifier key is pressed.
        /// </summary>
        public XamDockPaneCommand? AlternateCommandType { get; set; }
        #endregion //AlternateCommandType

        #endregion //Properties

        #region Methods

        #region ResolveCommand
        /// <summary>
        /// Resolves the command based on the current properties.
        /// </summary>
        /// <returns></returns>
        protected override ICommand ResolveCommand()
        {
            // CommandType is the fallback: it is used when Control is up, and also when Control is
            // down but no alternate is set.
            XamDockPaneCommand commandType = this.CommandType;

            // Determine whether an alternate modifier key is pressed.
            bool useAlternateCommand = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;

            // The mask tests only the Control bit, so other held modifiers don't block the switch;
            // with Control+Shift, (Control | Shift) & Control equals Control and the alternate is
            // used.
            if (useAlternateCommand)
            {
                XamDockPaneCommand? alternateCommandType = this.AlternateCommandType;
                // A null AlternateCommandType keeps the primary type, so a Control-click then acts
                // like a plain click.
                if (alternateCommandType.HasValue)
                    commandType = this.AlternateCommandType.Value;
            }

            // Each case builds a new instance, so nothing is kept between resolutions, and the
            // modifier state is read again on every call.
            switch (commandType)
            {
                case XamDockPaneCommand.Dock:
                    return new Primitives.DockCommand();

                case XamDockPaneCommand.Float:
                    return new Primitives.FloatCommand();

                case XamDockPaneCommand.AlwaysFloat:
                    return new Primitives.AlwaysFloatCommand();

                case XamDockPaneCommand.Unpin:
                    return new Primitives.UnpinCommand();

                case XamDockPaneCommand.Maximize:
                    return new Primitives.MaximizePaneCommand();

                case XamDockPaneCommand.ToggleMaximize:
                    return new Primitives.ToggleMaximizePaneCommand();

                case XamDockPaneCommand.Restore:
                    return new Primitives.RestorePaneCommand();

                case XamDockPaneCommand.OpenUnpinnedPane:
                    return new Primitives.OpenUnpinnedPaneCommand();

                case XamDockPaneCommand.DockAsTabbedDocument:
                    return new Primitives.DockAsTabbedDocumentCommand();

                case XamDockPaneCommand.Activate:
                    return new Primitives.ActivateCommand();

                // Close is the pane close button's command: HideCommand closes the pane.
                case XamDockPaneCommand.Close:
                case XamDockPaneCommand.Hide:
                    return new Primitives.HideCommand();

                case XamDockPaneCommand.Unhide:
                    return new Primitives.UnhideCommand();

                case XamDockPaneCommand.MoveToNextTabGroup:
                    return new Primitives.MoveToNextTabGroupCommand();

                case XamDockPaneCommand.MoveToPreviousTabGroup:
                    return new Primitives.MoveToPreviousTabGroupCommand();

                case XamDockPaneCommand.NewHorizontalTabGroup:
                    return new Primitives.NewHorizontalTabGroupCommand();

                case XamDockPaneCommand.NewVerticalTabGroup:
                    return new Primitives.NewVerticalTabGroupCommand();

                case XamDockPaneCommand.Select:
                    return new Primitives.SelectCommand();

                case XamDockPaneCommand.CloseAllButThis:
                    return new Primitives.CloseAllButThisCommand();

                // Unlike DockCommand, DockTabCommand docks only a TabGroupPane and does nothing
                // for other panes.
                case XamDockPaneCommand.DockTab:
                    return new Primitives.DockTabCommand();

                // Values without a case, including any added to the enum later, give null, leaving
                // the source with no command to run.
                default:
                    return null;
            }
        }
        #endregion //ResolveCommand

        #endregion //Methods
    }
}
