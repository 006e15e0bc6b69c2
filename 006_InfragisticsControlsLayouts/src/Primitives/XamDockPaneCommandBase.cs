using Infragistics.Controls.Layouts.Primitives;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Layouts.Primitives
{
    #region XamDockPaneCommandBase class
    /// <summary>
    /// Defines the base class for XamDockManager-specific commands.
    /// </summary>
    public abstract class XamDockPaneCommandBase : Infragistics.CommandBase
    {
        #region Methods

        #region Protected

        #region ExecuteCommand
        /// <summary>
        /// Executes the actual operation.
        /// </summary>
        /// <param name="pane">The <see cref="PaneBase"/> to execute the command on.</param>
        protected abstract void ExecuteCommand( PaneBase pane );
		#endregion //ExecuteCommand

		#region CanExecuteCommand
		/// <summary>
		/// Determines whether the command can be executed.
		/// </summary>
		/// <param name="pane">The <see cref="PaneBase"/> to execute the command on.</param>
		/// <returns>True if the command can execute.</returns>
		protected abstract bool CanExecuteCommand( PaneBase pane );
        #endregion //CanExecuteCommand

        #endregion //Protected

        #region Public

        #region CanExecute
        /// <summary>
        /// Returns a boolean value that determines whether this command can be executed.
        /// </summary>
        /// <param name="parameter">An optional <see cref="PaneBase"/>.</param>
        /// <returns>A boolean indicating if this command can be executed.</returns>
		public override bool CanExecute( object parameter )
		{
            // Only a PaneBase parameter reaches the pane-specific check; null or any other type
            // falls through to the base behaviour.
            PaneBase pane = parameter as PaneBase;
            if ( pane != null )
                return this.CanExecuteCommand( pane );

			return base.CanExecute( parameter );
        }
        #endregion //CanExecute

        #region Execute
        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <param name="parameter">An optional <see cref="PaneBase"/>.</param>
		public override void Execute( object parameter )
		{
            // The pane command and the Handled flag apply only when the parameter is a PaneBase.
            PaneBase pane = parameter as PaneBase;
			if ( pane != null )
			{
                this.ExecuteCommand(pane);

				// Marking the source handled after the pane command runs; a command with no source
				// skips this.
				if ( this.CommandSource != null )
					this.CommandSource.Handled = true;
			}

			// The base Execute runs in every case, after the pane command when there was one.
			base.Execute( parameter );
		}
        #endregion //Execute

        #endregion //Public

        #endregion //Methods
    } 
    #endregion //XamDockPaneCommandBase
}
