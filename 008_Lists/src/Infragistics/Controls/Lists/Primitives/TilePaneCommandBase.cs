using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Infragistics.Collections;
using System.Windows.Automation.Peers;
using System.Windows.Interop;
using Infragistics.Controls.Lists.Primitives;
using System.Runtime.CompilerServices;
using Infragistics.AutomationPeers;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using System.Windows.Media.Animation;
using Infragistics.Controls.Lists;

namespace Infragistics.Controls.Lists.Primitives
{
    /// <summary>
    /// A <see cref="ICommand"/> related to commands for <see cref="TilePane"/> 
    /// </summary>
    public abstract class TilePaneCommandBase : CommandBase
    {
        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="tilePane">The command related <see cref="TilePane"/></param>
        protected abstract void ExecuteCommand(TilePane tilePane);

        /// <summary>
        /// Returns whether the command can execute
        /// </summary>
        /// <param name="tilePane">The command related <see cref="TilePane"/></param>
        /// <returns>True if the command can execute</returns>
        protected abstract bool CanExecuteCommand(TilePane tilePane);

        /// <summary>
        /// Determines if the command can execute
        /// </summary>
        /// <param name="parameter">The command parameter</param>
        /// <returns>True if the command can execute</returns>
        public override bool CanExecute(object parameter)
        {
            TilePane tilePane = parameter as TilePane;
            if (tilePane != null)
                return this.CanExecuteCommand(tilePane);

            return base.CanExecute(parameter);
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="parameter">The command parameter</param>
        public override void Execute(object parameter)
        {
            TilePane tilePane = parameter as TilePane;
            if (tilePane != null)
            {
                this.ExecuteCommand(tilePane);
                // Marks the source handled only when a tile was the parameter. The base Execute
                // still runs in either case.
                this.CommandSource.Handled = true;
            }

            base.Execute(parameter);
        }
    }

    /// <summary>
    /// Maximize's the <see cref="TilePane"/>. HAS PARAMETER: An enum that determines how the command should operate, as specified by <see cref="TileStateCommandMode"/>.
    /// </summary>
    public class MaximizeCommand : TilePaneCommandBase
    {
        /// <summary>
        /// Maximizes the tile, or toggles it between the maximized and normal state, depending on the command mode.
        /// </summary>
        /// <param name="tilePane">The command related <see cref="TilePane"/></param>
        protected override void ExecuteCommand(TilePane tilePane)
        {
            TileState tileState;
			// CommandSource is cast with "as" and used without a check, so this command requires a
			// TilePaneCommandSource. Without one, accessing ToggleStateModeParameter throws.
			TileStateCommandMode commandMode = (this.CommandSource as TilePaneCommandSource).ToggleStateModeParameter;
            if (commandMode == TileStateCommandMode.SetMaximized)
				tileState = TileState.Maximized;
			else 
				tileState =tilePane.TileState == TileState.Maximized  ? TileState.Normal : TileState.Maximized;

            TilePanel.SetTileState(tilePane, tileState);
        }

        /// <summary>
        /// Returns whether the command can execute
        /// </summary>
        protected override bool CanExecuteCommand(TilePane tilePane)
        {
            if (tilePane != null)
			{
				TileStateCommandMode commandMode = (this.CommandSource as TilePaneCommandSource).ToggleStateModeParameter;
				// An already maximized tile can run the command only in Toggle mode, where it
				// restores the tile. SetMaximized is disabled once the tile is maximized.
				return TilePanel.GetTileState(tilePane) != TileState.Maximized || commandMode == TileStateCommandMode.Toggle;
			}
            return false;
        }
    }

    /// <summary>
    /// Restores the <see cref="TilePane"/> to its normal state.
    /// </summary>
    public class RestoreCommand : TilePaneCommandBase
    {
        /// <summary>
        /// Restore the tile.
        /// </summary>
        protected override void ExecuteCommand(TilePane tilePane)
        {
            // The state is set on the panel's attached value, which is what the panel lays out
            // from. The TileState property is not set here.
            TilePanel.SetTileState(tilePane, TileState.Normal);
        }

        /// <summary>
        /// Returns whether the command can execute
        /// </summary>
        protected override bool CanExecuteCommand(TilePane tilePane)
        {
            // A tile is restorable whenever it is Maximized or Minimized, judged by the panel's
            // attached state.
            return (tilePane != null && TilePanel.GetTileState(tilePane) != TileState.Normal);
        }
    }
}
