// Stands in for the Silverlight runtime: System.Windows.Browser.HtmlWindow, as the parts call it.
using System.Diagnostics;

namespace System.Windows.Browser
{
    public sealed class HtmlWindow : ScriptObject
    {
        internal HtmlWindow()
        {
        }

        /// <summary>Opens the address with the desktop's handler for it (the default browser for a web address).</summary>
        public void Navigate(Uri navigateToUri, string target)
        {
            Process.Start(new ProcessStartInfo(navigateToUri.AbsoluteUri) { UseShellExecute = true });
        }

        /// <summary>Evaluates script in the page; the desktop has no script engine to run it.</summary>
        public object Eval(string code)
        {
            throw new InvalidOperationException("No script engine hosts this application: script can't be evaluated.");
        }
    }
}
