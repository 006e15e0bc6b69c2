// Stands in for Infragistics' CommandBase: the base of the controls' ICommand classes. A command
// resolved through a CommandSource knows that source; CommandSourceManager re-queries its CanExecute.
using System;
using System.Windows.Input;

namespace Infragistics
{
    public class CommandBase : ICommand
    {
        public CommandBase()
        {
            CommandSourceManager.Register(this);
        }

        /// <summary>The source that resolved this command, or null.</summary>
        public CommandSource CommandSource { get; set; }

        public event EventHandler CanExecuteChanged;

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public virtual void Execute(object parameter)
        {
        }

        internal void RaiseCanExecuteChanged()
        {
            EventHandler handler = this.CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
