/*
 * Adds a local modification time to project version information, so one object carries the version
 * details passed to the base and the local file's timestamp.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.Project;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Workspace
{
    public class ConflictInfo : ProjectVersionInfo
    {
        private readonly DateTime localModified;

        public ConflictInfo(string version, DateTime modified, string modifier, string comment, string[] labels, DateTime localModified)
            : base(version, modified, modifier, comment, labels)
        {
            this.localModified = localModified;
        }

        public DateTime LocalModified
        {
            get { return localModified; }
        }
    }
}
