// Stands in for the Silverlight runtime: the members of Application and StartupEventArgs that WPF
// lacks (RootVisual, Host, UnhandledException, InitParams).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

public static class SilverlightApplicationMembers
{
    private static EventHandler<ApplicationUnhandledExceptionEventArgs> unhandledException;
    private static Application hookedApplication;

    extension(Application application)
    {
        /// <summary>The application's root element, shown in the host window (see SilverlightHost).</summary>
        public UIElement RootVisual
        {
            get { return SilverlightHost.Current.RootVisual; }
            set { SilverlightHost.Current.SetRootVisual(value); }
        }

        public SilverlightHost Host
        {
            get { return SilverlightHost.Current; }
        }

        /// <summary>
        /// The handlers of exceptions that nothing caught on the UI thread (WPF's
        /// DispatcherUnhandledException); a handler that sets Handled keeps the application running.
        /// Used as an event: subscribe with += and unsubscribe with -=.
        /// </summary>
        public EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException
        {
            get { return unhandledException; }
            set
            {
                unhandledException = value;
                if (hookedApplication != application)
                {
                    if (hookedApplication != null)
                        hookedApplication.DispatcherUnhandledException -= OnDispatcherUnhandledException;
                    application.DispatcherUnhandledException += OnDispatcherUnhandledException;
                    hookedApplication = application;
                }
            }
        }
    }

    extension(StartupEventArgs e)
    {
        /// <summary>
        /// The start parameters: every start argument of the form key=value (several may be
        /// joined by commas in one argument, as in a plug-in's initParams).
        /// </summary>
        public IDictionary<string, string> InitParams
        {
            get
            {
                var parameters = new Dictionary<string, string>();
                foreach (string argument in e.Args)
                {
                    if (SilverlightHost.IsSourceArgument(argument))
                        continue;
                    foreach (string pair in argument.Split(','))
                    {
                        int equals = pair.IndexOf('=');
                        if (equals > 0)
                            parameters[pair.Substring(0, equals).Trim()] = pair.Substring(equals + 1).Trim();
                    }
                }
                return parameters;
            }
        }
    }

    private static void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        EventHandler<ApplicationUnhandledExceptionEventArgs> handler = unhandledException;
        if (handler == null)
            return;
        var args = new ApplicationUnhandledExceptionEventArgs(e.Exception, false);
        handler(sender, args);
        e.Handled = args.Handled;
    }
}
