// Stands in for the Silverlight runtime: System.Windows.Deployment, as the parts call it.
using System.Windows.Threading;

namespace System.Windows
{
    /// <summary>The running application's deployment; its dispatcher is the WPF application's.</summary>
    public sealed class Deployment
    {
        private static readonly Deployment current = new Deployment();

        private Deployment()
        {
        }

        public static Deployment Current
        {
            get { return current; }
        }

        /// <summary>The dispatcher of the WPF application's UI thread (null where no application runs).</summary>
        public Dispatcher Dispatcher
        {
            get
            {
                Application application = Application.Current;
                return application != null ? application.Dispatcher : null;
            }
        }
    }
}
