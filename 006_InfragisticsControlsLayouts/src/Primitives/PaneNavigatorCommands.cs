using System.Windows;

namespace Infragistics.Controls.Layouts.Primitives
{
    #region OpenPaneNavigatorCommand class
    /// <summary>
    /// Represents a command to display the <see cref="PaneNavigator"/>.
    /// /// </summary>
    public class OpenPaneNavigatorCommand : PaneNavigatorCommandBase
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="navigator"></param>
        protected override void ExecuteCommand(PaneNavigator navigator)
        {
            if (navigator != null)
                navigator.Show();
        }

        protected override bool CanExecuteCommand(PaneNavigator navigator)
        {
            // Open is enabled only while the navigator is closed, and Close only while it is open,
            // so the two never apply at once.
            return navigator != null && !navigator.IsOpen;
        }
    }
    #endregion //OpenPaneNavigatorCommand

    #region ClosePaneNavigatorCommand class
    /// <summary>
    /// Represents a command to hide the <see cref="PaneNavigator"/>.
    /// /// </summary>
    public class ClosePaneNavigatorCommand : PaneNavigatorCommandBase
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="navigator"></param>
        protected override void ExecuteCommand(PaneNavigator navigator)
        {
            if (navigator != null)
                navigator.Hide(false);
        }

        protected override bool CanExecuteCommand(PaneNavigator navigator)
        {
            return navigator != null && navigator.IsOpen;
        }
    }
    #endregion //ClosePaneNavigatorCommand
}
