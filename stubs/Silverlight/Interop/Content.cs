// Stands in for the Silverlight runtime: System.Windows.Interop.Content, as the parts call it: the
// host's content area, on the desktop the client area of the main window.
namespace System.Windows.Interop
{
    public sealed class Content
    {
        private FrameworkElement area;

        internal Content()
        {
        }

        public double ActualWidth
        {
            get { return area != null ? area.ActualWidth : 0; }
        }

        public double ActualHeight
        {
            get { return area != null ? area.ActualHeight : 0; }
        }

        public event EventHandler Resized;

        internal void Attach(Window window)
        {
            area = window.Content as FrameworkElement ?? window;
            area.SizeChanged += (sender, e) =>
            {
                EventHandler handler = Resized;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            };
        }
    }
}
