// Stands in for the Silverlight runtime: System.Windows.Controls.OpenFileDialog, as the parts call it.
// It shows WPF's own open dialog and hands back the file that it chose.
using System.IO;

namespace System.Windows.Controls
{
    public sealed class OpenFileDialog
    {
        private readonly Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
        private bool chosen;

        public string Filter
        {
            get { return dialog.Filter; }
            set { dialog.Filter = value; }
        }

        public bool Multiselect
        {
            get { return dialog.Multiselect; }
            set { dialog.Multiselect = value; }
        }

        /// <summary>The chosen file (the first one where several were chosen); null until one is chosen.</summary>
        public FileInfo File
        {
            get { return chosen ? new FileInfo(dialog.FileName) : null; }
        }

        public bool? ShowDialog()
        {
            Application application = Application.Current;
            Window owner = application != null ? application.MainWindow : null;
            bool? result = owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
            chosen = result == true;
            return result;
        }
    }
}
