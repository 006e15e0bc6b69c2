// Stands in for Infragistics' CommandSource: names a command (through ResolveCommand) and its
// parameter; the command it resolves is told its source.
using System.ComponentModel;
using System.Windows.Input;

namespace Infragistics
{
    public abstract class CommandSource : INotifyPropertyChanged
    {
        private ICommand _command;
        private object _parameter;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The command this source names, resolved once until a property changes.</summary>
        public ICommand Command
        {
            get
            {
                if (this._command == null)
                {
                    this._command = this.ResolveCommand();
                    CommandBase command = this._command as CommandBase;
                    if (command != null)
                        command.CommandSource = this;
                }
                return this._command;
            }
        }

        /// <summary>Set by a command that has done the source's work.</summary>
        public bool Handled { get; set; }

        public object Parameter
        {
            get { return this._parameter; }
            set
            {
                if (object.Equals(this._parameter, value))
                    return;
                this._parameter = value;
                this.OnPropertyChanged("Parameter");
            }
        }

        /// <summary>The parameter handed to the command.</summary>
        public object ParameterResolved
        {
            get { return this._parameter; }
        }

        protected abstract ICommand ResolveCommand();

        protected virtual void OnPropertyChanged(string name)
        {
            // Any property may name another command: resolve again on next use.
            if (name != "Parameter")
                this._command = null;
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
