/*
 * Wraps one project version's metadata for display and holds an editable tag that starts as the
 * version's first label, or as an empty string when it has none. Changing Tag raises
 * PropertyChanged. Once construction is over it also raises TagChanged. HasChange reports whether
 * the tag now differs from that starting value.
 */
using System;
using System.ComponentModel;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Project;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Tag
{
    public class VersionViewModel : INotifyPropertyChanged
    {
        private readonly ProjectVersionInfo versionInfo;
        private string tag;
        /// <summary>
        /// Stays false while the constructor sets the starting tag, so TagChanged is not raised for
        /// that first assignment.
        /// </summary>
        private bool initialized;

        public VersionViewModel(ProjectVersionInfo versionInfo)
        {
            this.versionInfo = versionInfo;
            Tag = GetInitialTag();
            initialized = true;
        }

        public string Version
        {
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

        public string Comment
        {
            get { return versionInfo.Comment; }
        }

        public string Tag
        {
            get { return tag; }
            set
            {
                // Assigning the current value raises neither event.
                if (tag == value) return;

                tag = value;
                NotifyPropertyChanged("Tag");
                NotifyTagChanged();
            }
        }

        public bool HasChange
        {
            // Recomputes the starting tag from the labels on each read rather than storing it.
            get { return Tag != GetInitialTag(); }
        }

        private string GetInitialTag()
        {
            return !ArrayUtil.IsNullOrEmpty(versionInfo.Labels) ? versionInfo.Labels[0] : string.Empty;
        }

        /// <summary>
        /// Both events start with an empty handler, so they can be invoked without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public event EventHandler TagChanged = delegate { };

        private void NotifyTagChanged()
        {
            if (initialized)
            {
                TagChanged(this, EventArgs.Empty);
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
