using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Sollador.DataSpider.WebStudio.Models.Project;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Property
{
    /// <summary>
    /// Represents a model for the sharing configuration panel.
    /// </summary>
    public class SharingConfigPanelModel : INotifyPropertyChanged
    {
        #region Fields

        private readonly ObservableCollection<ACLEntry> entries = new ObservableCollection<ACLEntry>();
        private ProjectACLModel acl;
        private ACLEntry selectedEntry;

        private Visibility sharingCheckBoxVisibility;

        private bool isShared;
        private bool canChangeSharing;
        private bool canSelectEntry;
        private bool canChangePermissions;

        #endregion

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public ProjectACLModel Acl
        {
            get { return acl; }
            set
            {
                this.acl = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the project is sharing.
        /// </summary>
        public bool IsShared
        {
            get { return isShared; }
            set
            {
                isShared = value;
                // Writes through to the ACL, so Acl must be set before IsShared; a null acl throws
                // here.
                acl.IsShared = value;
                NotifyPropertyChanged("IsShared");
                // OnIsSharedChanged also handles a null SelectedEntry.
                OnIsSharedChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the visibility of the sharing check box.
        /// </summary>
        public Visibility SharingCheckBoxVisibility
        {
            get { return sharingCheckBoxVisibility; }
            set
            {
                sharingCheckBoxVisibility = value;
                NotifyPropertyChanged("SharingCheckBoxVisibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the sharing configuration can be changed.
        /// </summary>
        public bool CanChangeSharing
        {
            get { return canChangeSharing; }
            set
            {
                canChangeSharing = value;
                NotifyPropertyChanged("CanChangeSharing");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an entry can be selected.
        /// </summary>
        public bool CanSelectEntry
        {
            get { return canSelectEntry; }
            set
            {
                canSelectEntry = value;
                NotifyPropertyChanged("CanSelectEntry");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether permissions can be changed.
        /// </summary>
        public bool CanChangePermissions
        {
            get { return canChangePermissions; }
            set
            {
                canChangePermissions = value;
                NotifyPropertyChanged("CanChangePermissions");
            }
        }

        public ACLEntry SelectedEntry
        {
            get { return selectedEntry; }
            set
            {
                selectedEntry = value;
                NotifyPropertyChanged("SelectedEntry");
                // OnSelectedEntryChanged also handles a null entry.
                OnSelectedEntryChanged();
            }
        }

        /// <summary>
        /// Gets all ACL entries.
        /// </summary>
        public Collection<ACLEntry> Entries
        {
            get { return entries; }
        }

        private void OnIsSharedChanged()
        {
            CanSelectEntry = IsShared;
            if (SelectedEntry != null && SelectedEntry.IsUser)
            {
                // The owner's own permissions can never be edited, even while shared.
                CanChangePermissions = IsShared && SelectedEntry.Id != acl.Owner;
            }
            else
            {
                CanChangePermissions = IsShared;
            }
        }

        private void OnSelectedEntryChanged()
        {
            if (SelectedEntry != null && SelectedEntry.IsUser)
            {
                // Gated on CanChangeSharing rather than IsShared, unlike OnIsSharedChanged; the
                // last of the two to run decides the value.
                CanChangePermissions = CanChangeSharing && SelectedEntry.Id != acl.Owner;
            }
            else
            {
                CanChangePermissions = CanChangeSharing;
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
