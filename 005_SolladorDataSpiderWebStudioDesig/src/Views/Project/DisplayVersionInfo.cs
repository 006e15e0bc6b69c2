using System;
using Sollador.DataSpider.WebStudio.Models.Project;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    /// <summary>
    /// Provides display informtion resolution for <seealso cref="Sollador.DataSpider.WebStudio.Models.Project.VersionInfo"/>.
    /// </summary>
    public class DisplayVersionInfo
    {
        /// <summary>
        /// Version informtion instance
        /// </summary>
        private VersionInfo versionInfo;

        /// <summary>
        /// Initializes a new instance of <seealso cref="DisplayVersionInfo"/>
        /// </summary>
        /// <param name="versionInfo">Initial set data</param>
        public DisplayVersionInfo(VersionInfo versionInfo)
        {
            // Only a reference is kept. Changes to the wrapped object appear on the next read but
            // raise no notification.
            this.versionInfo = versionInfo;
        }

        /// <summary>
        /// Get a version information reference.
        /// </summary>
        /// <returns>VersionInformation object</returns>
        public VersionInfo VersionInfo
        {
            get { return versionInfo; }
        }

        /// <summary>
        /// Get a version information property.
        /// </summary>
        /// <returns>VersionInformation property</returns>
        public string Version
        {
            // A null versionInfo makes every property getter throw.
            get { return versionInfo.Version; }
        }

        public DateTime Modified
        {
            get { return versionInfo.Modified; }
        }

        public string Modifier
        {
            get { return versionInfo.Modifier; }
        }
    }
}
