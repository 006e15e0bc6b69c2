/*
 * Immutable result of a directory chooser dialog: whether it ended with OK or Cancel, and the
 * chosen path, which the dialog sets to null on Cancel.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.Controls.DirectoryChooser 
{
    public class DirectoryChooserDialogClosedEventArgs : EventArgs
    {
        private readonly DirectoryChooserDialogResult result;
        private readonly string path;

        public DirectoryChooserDialogClosedEventArgs(DirectoryChooserDialogResult result, string path)
        {
            this.result = result;
            this.path = path;
        }

        public DirectoryChooserDialogResult Result
        {
            get { return result; }
        }

        public string Path
        {
            get { return path; }
        }
    }
}
