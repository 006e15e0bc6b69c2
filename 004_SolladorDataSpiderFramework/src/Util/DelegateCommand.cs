/*
 * SimpleCommand is an ICommand whose CanExecute reports an IsEnabled flag and whose Execute runs
 * an assignable action. DelegateCommand wraps another SimpleCommand: it forwards Execute to the
 * target's action and copies the target's IsEnabled whenever the target raises CanExecuteChanged.
 * Setting DelegateTarget moves that subscription from the old target to the new one, so one
 * DelegateCommand can be rebound at runtime.
 */
using System;
using System.Windows.Input;

namespace Sollador.DataSpider.Framework.Util
{
    public class SimpleCommand : ICommand
    {
        /// <summary>
        /// Starting with an empty handler lets the event be raised without a null check.
        /// </summary>
        public event EventHandler CanExecuteChanged = (sender, e) => { };
        private bool enabled = true;
        public Action<object> ExecuteAction { get; set; }

        public SimpleCommand()
        {
        }
        public virtual bool IsEnabled {
            get { return enabled; }
            set
            {
                // The event is raised only on a real change, so setting the same value again
                // raises nothing.
                if (enabled != value)
                {
                    enabled = value;
                    CanExecuteChanged(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// The parameter is ignored; the answer depends only on the flag.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return enabled;
        }

        public void Execute(object parameter)
        {
            if (ExecuteAction != null)
                ExecuteAction(parameter);
        }
    }

    public class DelegateCommand : SimpleCommand
    {
        private SimpleCommand delegateTarget;

        public DelegateCommand() : this(null) { }
        public DelegateCommand(SimpleCommand delegateTarget)
        {
            DelegateTarget = delegateTarget;
            // The lambda reads DelegateTarget on every call, so retargeting takes effect without
            // reassigning ExecuteAction.
            ExecuteAction = obj =>
            {
                if (DelegateTarget != null)
                    DelegateTarget.ExecuteAction(obj);
            };
        }

        private void DelegateTargetCanExecuteChanged(object sender, EventArgs e)
        {
            IsEnabled = DelegateTarget.IsEnabled;
        }

        public override bool IsEnabled {
            get { return base.IsEnabled; }
            set
            {
                // With no target the command is forced to disabled whatever value is set, so the
                // parameterless constructor yields a disabled command.
                if (DelegateTarget != null)
                    base.IsEnabled = value;
                else
                    base.IsEnabled = false;
            }
        }
        public SimpleCommand DelegateTarget
        {
            get { return delegateTarget; }
            set
            {
                SimpleCommand origin = DelegateTarget;
                delegateTarget = value;
                // Syncing first makes the command match the new target at once; with a null target
                // it becomes disabled.
                IsEnabled = delegateTarget != null && delegateTarget.IsEnabled;

                // Unsubscribing keeps a replaced target's later state changes from reaching this
                // command.
                if (origin != null)
                    origin.CanExecuteChanged -= DelegateTargetCanExecuteChanged;
                if (delegateTarget != null)
                    delegateTarget.CanExecuteChanged += DelegateTargetCanExecuteChanged;
            }
        }
    }
}
