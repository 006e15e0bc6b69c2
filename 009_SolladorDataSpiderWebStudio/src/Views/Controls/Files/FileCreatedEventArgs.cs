/*
 * Carries a created entry to listeners and exposes only its name and path, both read from the
 * entry each time they are accessed.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Files
{
    public class FileCreatedEventArgs
    {
        private readonly Models.FileSystem.Entry entry;

        public FileCreatedEventArgs(Models.FileSystem.Entry entry)
        {
            this.entry = entry;
        }

        public String Name
        {
            get { return entry.Name; }
        }

        public String Path
        {
            get { return entry.EntryInfo.Path; }
        }
    }
}
