// Stands in for the Silverlight runtime: System.Windows.Browser.BrowserInformation, as the parts call it.
using System.Runtime.InteropServices;

namespace System.Windows.Browser
{
    /// <summary>What hosts the application: on the desktop, the .NET runtime rather than a browser.</summary>
    public sealed class BrowserInformation
    {
        internal BrowserInformation()
        {
        }

        public string ProductName
        {
            get { return RuntimeInformation.FrameworkDescription; }
        }
    }
}
