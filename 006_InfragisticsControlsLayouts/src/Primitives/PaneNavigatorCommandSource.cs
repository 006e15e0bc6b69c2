using System.Windows.Input;
using Infragistics.Controls.Layouts.Primitives;

namespace Infragistics.Controls.Layouts.Primitives
{
    /// <summary>
    /// Represents a command source for a <see cref="PaneNavigatorCommand"/>.
    /// </summary>
    public class PaneNavigatorCommandSource : CommandSource
    {
        #region Properties

        #region Public Properties

        #region CommandType
        /// <summary>
        /// Gets/sets the type of the command.
        /// </summary>
        public PaneNavigatorCommand CommandType { get; set; }
        #endregion //CommandType

        #endregion //Public Properties

        #endregion //Properties

        #region Methods

        #region Protected Methods

        #region ResolveCommand
        /// <summary>
        /// Resolves the command based on the current properties.
        /// </summary>
        /// <returns></returns>
        protected override ICommand ResolveCommand()
        {
            // A new command is built on each resolve; an unmapped value gives null and no command.
            switch (this.CommandType)
            {
                case PaneNavigatorCommand.Open:
                    return new OpenPaneNavigatorCommand();

                case PaneNavigatorCommand.Close:
                    return new ClosePaneNavigatorCommand();

                default:
                    return null;
            } 
        } 
        #endregion //ResolveCommand

        #endregion //Protected Methods

        #endregion //Methods
    }
}
