/*
 * Classifies entries by shape: the root directory, a drive-letter directory directly under the
 * root, and text files judged by extension through FilePath.
 */
using System;
using System.Text.RegularExpressions;

namespace Sollador.DataSpider.WebStudio.Models.FileSystem
{
    public static class EntryUtil
    {
        static readonly Regex DriveRegex = new Regex("^[a-zA-Z]:$", RegexOptions.IgnoreCase);

        public static bool IsRootDirectory(Entry entry)
        {
            if (entry == null) {
                throw new ArgumentNullException("entry");
            }

            // The name is checked first; only when it is "/" is EntryInfo read, and its Path must
            // also be "/".
            return entry is Directory &&
                   entry.Name == FilePath.RootDir &&
                   entry.EntryInfo.Path == FilePath.RootDir;
        }

        public static bool IsDrive(Entry entry)
        {
            if (entry == null) {
                throw new ArgumentNullException("entry");
            }

            // Matches, for example, a Directory named "C:" at path "/C:", whose parent resolves to
            // "/"; the pattern allows exactly one letter and a colon.
            return entry is Directory &&
                   new FilePath(entry.EntryInfo.Path).ParentAbsolutePath == FilePath.RootDir &&
                   DriveRegex.IsMatch(entry.Name);
        }

        /// <summary>
        /// As an extension method it can receive null, which fails the is test and returns false.
        /// </summary>
        public static bool IsText(this Entry entry)
        {
            return entry is File && FilePath.IsText(entry.EntryInfo.Path);
        } 
    }
}
