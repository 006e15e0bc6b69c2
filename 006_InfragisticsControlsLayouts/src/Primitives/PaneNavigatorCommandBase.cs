using Infragistics.Controls.Layouts.Primitives;

namespace Infragistics.Controls.Layouts.Primitives
{
    #region PaneNavigatorCommandBase class
    /// <summary>
    /// Defines the base class for PaneNavigator-specific commands.
    /// </summary>
    public abstract class PaneNavigatorCommandBase : Infragistics.CommandBase
    {
        #region Methods

        #region Protected

        #region ExecuteCommand
        /// <summary>
        /// Executes the actual operation.
        /// </summary>
        /// <param name="pane">The <see cref="PaneNavigator"/> to execute the command on.</param>
        protected abstract void ExecuteCommand(PaneNavigator pane);
        #endregion //ExecuteCommand

        #region CanExecuteCommand
        /// <summary>
        /// Determines whether the command can be executed.
        /// </summary>
        /// <param name="pane">The <see cref="PaneNavigator"/> to execute the command on.</param>
        /// <returns>True if the command can execute.</returns>
        protected abstract bool CanExecuteCommand(PaneNavigator pane);
        #endregion //CanExecuteCommand

        #endregion //Protected

        #region Public

        #region CanExecute
        /// <summary>
        /// Returns a boolean value that determines whether this command can be executed.
        /// </summary>
        /// <param name="parameter">An optional <see cref="PaneNavigator"/>.</param>
        /// <returns>A boolean indicating if this command can be executed.</returns>
        public override bool CanExecute(object parameter)
        {
            // Only a PaneNavigator parameter is checked here; anything else defers to the base
            // behaviour.
            PaneNavigator navigator = parameter as PaneNavigator;
            if (navigator != null)
                return this.CanExecuteCommand(navigator);

            return base.CanExecute(parameter);
        }
        #endregion //CanExecute

        #region Execute
        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <param name="parameter">An optional <see cref="PaneNavigator"/>.</param>
        public override void Execute(object parameter)
        {
            PaneNavigator navigator = parameter as PaneNavigator;
            if (navigator != null)
            {
                this.ExecuteCommand(navigator);

                // Handled is set only after a navigator command actually ran and a source exists.
                if (this.CommandSource != null)
                    this.CommandSource.Handled = true;
            }

            // The base Execute always runs, after the navigator command when there was one.
            base.Execute(parameter);
        }
        #endregion //Execute

        #endregion //Public

        #endregion //Methods
    }
    #endregion //PaneNavigatorCommandBase
}
