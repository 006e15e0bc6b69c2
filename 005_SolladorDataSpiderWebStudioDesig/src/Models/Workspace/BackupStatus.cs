/*
 * Immutable record of whether a backup exists and when it was last modified. Both values are
 * supplied by whoever builds it.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Workspace
{
    public class BackupStatus
    {
        readonly bool exists;
        readonly DateTime lastModified;

        public BackupStatus(bool exists, DateTime lastModified)
        {
            this.exists = exists;
            this.lastModified = lastModified;
        }

        public bool Exists
        {
            get { return exists; }
        }

        public DateTime LastModified
        {
            get { return lastModified; }
        }
    }
}
