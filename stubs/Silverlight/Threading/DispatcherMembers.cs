// Stands in for the Silverlight runtime: Dispatcher.BeginInvoke(Action), which WPF's Dispatcher
// offers only for a Delegate.
using System;
using System.Windows.Threading;

public static class SilverlightDispatcherMembers
{
    extension(Dispatcher dispatcher)
    {
        public DispatcherOperation BeginInvoke(Action action)
        {
            return dispatcher.BeginInvoke((Delegate)action);
        }
    }
}
