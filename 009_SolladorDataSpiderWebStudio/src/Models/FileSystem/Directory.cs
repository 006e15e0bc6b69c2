/*
 * Represents a named directory entry whose metadata lives in an EntryInfo attached after
 * construction. Its CompareTo sorts every directory ahead of any File and orders other entries by
 * the name's own string comparison.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.FileSystem
{
    public class Directory : Entry, IComparable<Entry>
    {
        /// <summary>
        /// Stays null until assigned, and EntryUtil reads its Path, so it must be set before any
        /// classification.
        /// </summary>
        private EntryInfo entryInfo;
        private string name;

        public Directory(string name)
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
            get { return "/WebStudio.Studio;component/Images/Directory_small.png"; }
        }

        public int CompareTo(Entry entry)
        {
            if (entry == null) {
                throw new ArgumentNullException("entry");
            }

            // A File always compares greater, so directories come first; a Directory or any other
            // Entry type falls through to the name comparison.
            if (entry is File) {
                return -1;
            }

            return this.name.CompareTo(entry.Name);
        }
    }
}
