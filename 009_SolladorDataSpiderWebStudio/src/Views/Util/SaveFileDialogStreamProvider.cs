/*
 * Adapts a SaveFileDialog to IOutputStreamProvider so that DownloadUtil can write into the file
 * the dialog selected. It passes the dialog's file name and filter straight through, and Open
 * returns the dialog's OpenFile stream.
 */
using System.IO;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models.Util;

namespace Sollador.DataSpider.WebStudio.Views.Util
{
    public class SaveFileDialogStreamProvider : IOutputStreamProvider
    {
        private readonly SaveFileDialog dialog;

        public SaveFileDialogStreamProvider(SaveFileDialog dialog) {
            // The dialog is required: the assertion rejects null, so every member can use it
            // without checks.
            Assert.NotNull(dialog, "SaveFileDialog");
            this.dialog = dialog;
        }

        public string SafeFileName
        {
            get { return dialog.SafeFileName; }
        }

        public string Filter
        {
            get { return dialog.Filter; }
            set { dialog.Filter = value; }
        }

        public Stream Open() {
            return dialog.OpenFile();
        }
    }
}
