/*
 * A menu item that is also a command. CanExecute simply returns IsEnabled, and Execute raises
 * ExecuteInvoked with the parameter wrapped in ExecutedEventArgs, leaving the actual action to
 * subscribers.
 */
using System;
using System.Windows.Input;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Menu
{
    /// <summary>
    /// Implements <see cref="ICommand"/> for the menu.
    /// </summary>
    public class MenuCommand : ICommand, IMenuItemViewModel
    {
        private string label = string.Empty;
        private bool enabled = true;

        /// <summary>
        /// Starts as an empty delegate so raising it with no subscribers does not throw.
        /// </summary>
        public event EventHandler CanExecuteChanged = delegate{};

        public string Label
        {
            get { return label; }
            set{ label = value; }
        }

        public bool IsVisible { get; set; }

        public bool IsEnabled
        {
            get { return enabled; }
            set 
            {
                // Raising the change event only on a real change avoids needless requery by bound
                // controls; setting the same value does nothing.
                if (enabled != value)
                {
                    enabled = value;
                    NotifyCanExecuteChanged();
                }
            }
        }

        public bool CanExecute(object parameter)
        {
            return IsEnabled;
        }

        public event EventHandler<ExecutedEventArgs> ExecuteInvoked = delegate{};

        public void Execute(object parameter)
        {
            ExecuteInvoked(this, new ExecutedEventArgs(parameter));
        }

        public void NotifyCanExecuteChanged()
        {
            CanExecuteChanged(this, EventArgs.Empty);
        }
    }
}
