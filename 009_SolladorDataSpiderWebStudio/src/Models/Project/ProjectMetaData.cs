/*
 * Plain data holders for projects and their versions. ProjectMetaData carries a project's
 * repository path, owner, timestamps, sharing and local/server flags, and sorts by Name.
 * ProjectUploadInfo carries what an upload needs to decide how to save a project, and starts with
 * the Cancel option. VersionInfo and its subclass ProjectVersionInfo are read-only records of a
 * version, who changed it and when; the subclass adds a comment and labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Sollador.DataSpider.WebStudio.Models.Project {
    public class ProjectMetaData : IComparable<ProjectMetaData> {

        public string RepositoryPath { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }
        public long Created { get; set; }
        public long Modified { get; set; }
        public long LocalModified { get; set; }
        public bool IsShared { get; set; }
        public bool HasServerProject { get; set; }
        public bool HasLocalProject { get; set; }
        public string Description { get; set; }
        public string Version { get; set; }

        /// <summary>
        /// Ordering uses string.CompareTo on Name, which is culture-sensitive. A null Name on this
        /// instance throws NullReferenceException, while a null other.Name sorts before any string.
        /// </summary>
        public int CompareTo(ProjectMetaData other) {
            return Name.CompareTo(other.Name);
        }
    }

    public class ProjectUploadInfo {

        public enum FileType {
            ProjectRepository, VersionSnapshot, Unknown
        }

        public enum SaveOption {
            Default, Overwrite, Rename, Cancel
        }

        /// <summary>
        /// A new instance carries Cancel until a caller sets another option.
        /// </summary>
        public ProjectUploadInfo() {
            ProjectSaveOption = SaveOption.Cancel;
        }

        public string ServerTmpPath { get; set; }
        public string ProjectName { get; set; }
        public FileType ProjectFileType { get; set; }
        public SaveOption ProjectSaveOption { get; set; }
        public string OverwritePath { get; set; }
        public string NewName { get; set; }
        public string LocalOnlyProjectRepositoryPath { get; set; }
    }

    public class VersionInfo {

        private readonly string version;
        private readonly DateTime modified;
        private readonly string modifier;

        public VersionInfo(string version, DateTime modified, string modifier) {
            this.version = version;
            this.modified = modified;
            this.modifier = modifier;
        }

        public string Version {
            get {
                return version;
            }
        }

        public DateTime Modified {
            get {
                return modified;
            }
        }

        public string Modifier {
            get {
                return modifier;
            }
        }
    }

    public class ProjectVersionInfo : VersionInfo {

        private readonly string comment;
        private readonly List<string> labels = new List<string>();

        public ProjectVersionInfo(string version, DateTime modified, string modifier, string comment, string[] labels)
            : base(version, modified, modifier) {
            this.comment = comment;
            // The labels are copied into the private list, so later changes to the caller's array
            // don't show here. A null array makes AddRange throw ArgumentNullException.
            this.labels.AddRange(labels);
        }

        public string Comment {
            get {
                return comment;
            }
        }

        /// <summary>
        /// Each read returns a new array, so callers can't change the stored labels through it.
        /// </summary>
        public string[] Labels {
            get {
                return labels.ToArray();
            }
        }
    }
}
