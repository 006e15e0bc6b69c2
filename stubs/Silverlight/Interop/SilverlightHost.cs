// Stands in for the Silverlight runtime: System.Windows.Interop.SilverlightHost, as the parts call it.
// On the desktop the host is the application's main window, and the address the application was
// loaded from is given as a start argument.
using System.Linq;
using System.Reflection;

namespace System.Windows.Interop
{
    public sealed class SilverlightHost
    {
        private static readonly SilverlightHost current = new SilverlightHost();
        private readonly Content content = new Content();
        private Uri source;
        private bool sourceRead;
        private UIElement rootVisual;

        private SilverlightHost()
        {
        }

        internal static SilverlightHost Current
        {
            get { return current; }
        }

        public Content Content
        {
            get { return content; }
        }

        /// <summary>
        /// The address the application was loaded from: the first start argument that is an absolute
        /// http or https address (the server's address, e.g. http://server:8080/studio/); null if none.
        /// </summary>
        public Uri Source
        {
            get
            {
                if (!sourceRead)
                {
                    string argument = Environment.GetCommandLineArgs().Skip(1).FirstOrDefault(IsSourceArgument);
                    source = argument != null ? new Uri(argument, UriKind.Absolute) : null;
                    sourceRead = true;
                }
                return source;
            }
        }

        internal UIElement RootVisual
        {
            get { return rootVisual; }
        }

        internal static bool IsSourceArgument(string argument)
        {
            Uri uri;
            return Uri.TryCreate(argument, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>Shows the root element in the application's main window; it can be set only once.</summary>
        internal void SetRootVisual(UIElement visual)
        {
            if (rootVisual != null)
                throw new InvalidOperationException("The root visual has already been set.");
            rootVisual = visual;
            Assembly entry = Assembly.GetEntryAssembly();
            var window = new Window
            {
                Content = visual,
                Title = entry != null ? entry.GetName().Name : string.Empty,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };
            content.Attach(window);
            Application.Current.MainWindow = window;
            window.Show();
        }
    }
}
