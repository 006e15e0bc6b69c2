using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Sollador.DataSpider.Framework.Util
{
    /// <summary>
    /// Runs work on the main (UI) thread. Where a WPF application runs, work from another thread is
    /// queued on the application's dispatcher; where none runs (tests, tools), there is no main
    /// thread to go to, so every thread counts as main and the action runs at once.
    /// </summary>
    /// <remarks>
    /// The WPF types are only touched inside the non-inlined methods below, which are reached only
    /// once WPF is loaded, so the path without an application loads no WPF assembly.
    /// </remarks>
    public static class ThreadUtil
    {
        private static volatile bool wpfLoaded;

        public static void InvokeInMainThread(Action action)
        {
            if (IsInMainThread())
                action();
            else
                BeginInvokeInApplication(action);
        }

        public static bool IsInMainThread()
        {
            return !IsWpfLoaded() || HasApplicationAccess();
        }

        private static bool IsWpfLoaded()
        {
            if (!wpfLoaded)
            {
                // Looks for WPF by name among the loaded assemblies only, so nothing is loaded here.
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly.GetName().Name == "PresentationFramework")
                    {
                        wpfLoaded = true;
                        break;
                    }
                }
            }
            return wpfLoaded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HasApplicationAccess()
        {
            Application application = Application.Current;
            return application == null || application.Dispatcher.CheckAccess();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void BeginInvokeInApplication(Action action)
        {
            Application application = Application.Current;
            if (application == null)
                action();
            else
                application.Dispatcher.BeginInvoke(action);
        }
    }
}
