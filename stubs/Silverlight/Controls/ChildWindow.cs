// Stands in for the Silverlight runtime: System.Windows.Controls.ChildWindow, as the parts call it.
// A window over the application's active window that keeps that window disabled while it is open,
// as Silverlight's child window covers the page; Show returns at once.
using System.Linq;

namespace System.Windows.Controls
{
    public class ChildWindow : Window
    {
        private bool? dialogResult;
        private bool closed;
        private Window disabledOwner;

        public ChildWindow()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
        }

        /// <summary>The user's answer; setting it closes the window.</summary>
        public new bool? DialogResult
        {
            get { return dialogResult; }
            set
            {
                dialogResult = value;
                if (!closed)
                    Close();
            }
        }

        public new void Show()
        {
            Application application = Application.Current;
            if (application != null)
            {
                Window owner = application.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive && w != this) ?? application.MainWindow;
                if (owner != null && owner != this && owner.IsVisible)
                {
                    Owner = owner;
                    owner.IsEnabled = false;
                    disabledOwner = owner;
                }
            }
            base.Show();
        }

        protected override void OnClosed(EventArgs e)
        {
            closed = true;
            if (disabledOwner != null)
            {
                disabledOwner.IsEnabled = true;
                disabledOwner.Activate();
                disabledOwner = null;
            }
            base.OnClosed(e);
        }
    }
}
