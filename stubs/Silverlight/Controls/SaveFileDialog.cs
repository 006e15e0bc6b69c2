// Stands in for the Silverlight runtime: System.Windows.Controls.SaveFileDialog, as the parts call it.
// It shows WPF's own save dialog and hands back the file that it chose.
using System.IO;

namespace System.Windows.Controls
{
    public sealed class SaveFileDialog
    {
        private readonly Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
        private bool chosen;

        public string Filter
        {
            get { return dialog.Filter; }
            set { dialog.Filter = value; }
        }

        /// <summary>The chosen file's name, without its folder.</summary>
        public string SafeFileName
        {
            get { return chosen ? dialog.SafeFileName : string.Empty; }
        }

        public bool? ShowDialog()
        {
            Application application = Application.Current;
            Window owner = application != null ? application.MainWindow : null;
            bool? result = owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
            chosen = result == true;
            return result;
        }

        /// <summary>Creates (or overwrites) the chosen file and opens it for writing.</summary>
        public Stream OpenFile()
        {
            if (!chosen)
                throw new InvalidOperationException("No file has been chosen in the dialog.");
            return File.Create(dialog.FileName);
        }
    }
}
