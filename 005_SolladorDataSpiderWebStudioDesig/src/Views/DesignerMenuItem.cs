/*
 * Holds one menu entry: a display name, a command and an optional parameter, all fixed at
 * construction and exposed read-only.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views
{
    using System.Windows.Input;

    public class DesignerMenuItem
    {
        #region Fields
        private readonly string name;
        private readonly ICommand command;
        private readonly object param;
        #endregion
        #region Constructors and Destructors
        /// <summary>
        /// The parameter defaults to null when omitted, and no argument is checked, so null values
        /// are stored as given.
        /// </summary>
        public DesignerMenuItem(string name, ICommand command, object param = null)
        {
            this.name = name;
            this.command = command;
            this.param = param;
        }
        #endregion
        #region Public Properties
        public string Name { get { return name; } }

        public ICommand Command { get { return command; } }

        public object Param { get { return param; } }
        #endregion
    }
}
