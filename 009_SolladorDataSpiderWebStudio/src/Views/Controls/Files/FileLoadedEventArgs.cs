/*
 * Passes the entries of a directory listing to FileLoaded listeners; the array reference is stored
 * as is, with no copy.
 */
using System;

using Sollador.DataSpider.WebStudio.Models.FileSystem;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Files
{
    public class FileLoadedEventArgs : EventArgs
    {

        private readonly Entry[] entries;

        public FileLoadedEventArgs(Entry[] entries)
        {
            this.entries = entries;
        }

        public Entry[] Entries
        {
            get { return this.entries; }
        }

    }
}
