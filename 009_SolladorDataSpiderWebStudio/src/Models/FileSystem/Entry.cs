using System;

namespace Sollador.DataSpider.WebStudio.Models.FileSystem
{
    /// <summary>
    /// Entries can be sorted because each compares with another entry.
    /// </summary>
    public interface Entry : IComparable<Entry>
    {
        /// <summary>
        /// Gets or sets the name of the entry.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the image source for the icon of the entry.
        /// </summary>
        string ImageUri { get; }

        /// <summary>
        /// Metadata describing this entry.
        /// </summary>
        EntryInfo EntryInfo { get; set; }
    }
}
