/*
 * Mirrors Directory for plain files: a name, an attached EntryInfo and a file icon path, with
 * CompareTo placing every file after any Directory.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.FileSystem
{
    public class File : Entry, IComparable<Entry>
    {
        private string name;
        private EntryInfo entryInfo;

        public File(string name)
        {
            this.name = name;
        }

        public EntryInfo EntryInfo
        {
            get { return this.entryInfo; }
            set { this.entryInfo = value; }
        }

        public String Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public String ImageUri
        {
            get { return "/WebStudio.Studio;component/Images/File_small.png"; }
        }

        public int CompareTo(Entry entry)
        {
            if (entry == null) {
                // Null raises a plain ArgumentException here, unlike Directory, which raises
                // ArgumentNullException.
                throw new ArgumentException("Parameter [entry] is not to be null.");
            }

            // Directories always sort first; a file against a file or another Entry type compares
            // by name.
            if (entry is Directory) {
                return 1;
            }

            return this.name.CompareTo(entry.Name);
        }
    }
}
