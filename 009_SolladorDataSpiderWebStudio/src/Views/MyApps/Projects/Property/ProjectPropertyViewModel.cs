/*
 * Loads a project's access control list, lets the user switch sharing on or off and change
 * permissions through a SharingConfigPanelModel, and then applies the result through
 * IProjectService. Initialize fetches the ACL asynchronously and fills the panel model, including
 * the initial sharing state that later decisions compare against. ApplyChanges picks one of three
 * service paths (ACL update, enable sharing, or disable sharing) or reports no update. The enable
 * and disable paths first fetch the names already used on the target side, and stop with
 * SameProjectNameFound when RepositoryName is among them. Every completed path ends in
 * ApplyChangesCompleted.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Property;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Property
{
    /// <summary>
    /// Provides project properties.
    /// </summary>
    public class ProjectPropertyViewModel : INotifyPropertyChanged
    {
        #region Fields

        private readonly IProjectService projectService;
        private readonly ProjectMetaData project;
        /// <summary>
        /// Created with the view model and exposed to the panel through SharingConfigPanelModel;
        /// Initialize fills its ACL, entries and flags once the service answers.
        /// </summary>
        private readonly SharingConfigPanelModel sharingConfigPanelModel = new SharingConfigPanelModel();
        
        /// <summary>
        /// Copied from the ACL before the IsShared setter writes acl.IsShared, so it keeps the
        /// state the dialog opened with; ApplyChanges and ValidateNewName compare the current
        /// IsShared against it.
        /// </summary>
        private bool isInitiallyShared;
        private bool isNameValid = true;
        private bool containsSameName;

        private string repositoryName;
        /// <summary>
        /// Stays null until EnableSharing or DisableSharing fetches names; the dialog shows the
        /// name editor only once ContainsSameName is set after that fetch.
        /// </summary>
        private string[] otherNames;

        #endregion

        #region Constructor

        public ProjectPropertyViewModel(ProjectMetaData project)
        {
            this.project = project;
            // Assigned to the field directly, so the initial name skips ValidateNewName and raises
            // no change notification.
            this.repositoryName = project.Name;
            // The service is looked up before Initialize because Initialize calls it straight
            // away.
            this.projectService = Studio.StudioContext.GetService<IProjectService>();
            Initialize();
        }

        #endregion

        #region Event

        /// <summary>
        /// Occurs when project properties are applied.
        /// </summary>
        public event EventHandler<ApplyChangesCompletedEventArgs> ApplyChangesCompleted = delegate { };

        /// <summary>
        /// Raised when the target side already has a project named RepositoryName. Like the other
        /// events, it starts with an empty delegate, so raising it needs no null check.
        /// </summary>
        public event EventHandler SameProjectNameFound = delegate { };

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #endregion

        #region Model

        /// <summary>
        /// Gets a project name.
        /// </summary>
        public string Name
        {
            get { return project.Name; }
        }

        /// <summary>
        /// Gets a project description.
        /// </summary>
        public string Description
        {
            get { return project.Description; }
        }

        /// <summary>
        /// Gets a project repository path.
        /// </summary>
        public string RepositoryPath
        {
            get { return project.RepositoryPath; }
        }

        /// <summary>
        /// Gets a project version.
        /// </summary>
        public string Version
        {
            get { return project.Version; }
        }

        /// <summary>
        /// Gets a project owner.
        /// </summary>
        public string Owner
        {
            get { return project.Owner; }
        }

        /// <summary>
        /// Gets a creation time.
        /// </summary>
        public DateTime Created
        {
            get { return DateTimeUtil.FromJavaTime(project.Created); }
        }

        /// <summary>
        /// Gets a last modification time.
        /// </summary>
        public DateTime Modified
        {
            get { return DateTimeUtil.FromJavaTime(project.Modified); }
        }
        #endregion

        #region ViewModel

        /// <summary>
        /// Gets a model for the sharing configuration panel.
        /// </summary>
        public SharingConfigPanelModel SharingConfigPanelModel
        {
            get { return sharingConfigPanelModel; }
        }

        /// <summary>
        /// Gets a value indicating whether sharing is available on the current site.
        /// </summary>
        public bool AllowSharing
        {
            get
            {
                // Read from StudioContext on every get, with no change notification of its own.
                return Studio.StudioContext.IsRepositoryAvailable;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the project is sharing.
        /// </summary>
        public bool IsShared
        {
            get { return SharingConfigPanelModel.IsShared; }
            // The panel model's setter also writes Acl.IsShared, so this only works after
            // Initialize's callback has assigned the ACL.
            set { SharingConfigPanelModel.IsShared = value; }
        }

        public bool ContainsSameName
        {
            get { return containsSameName; }
            set
            {
                containsSameName = value;
                NotifyPropertyChanged("ContainsSameName");
            }
        }

        /// <summary>
        /// Gets the new name of the project.
        /// </summary>
        public string RepositoryName
        {
            get { return repositoryName; }
            set
            {
                // Validation runs first; when it throws, repositoryName keeps its old value and no
                // notification is raised.
                this.ValidateNewName(value);
                this.repositoryName = value;
                NotifyPropertyChanged("RepositoryName");
            }
        }

        public bool IsNameValid
        {
            get { return isNameValid; }
            set
            {
                isNameValid = value;
                NotifyPropertyChanged("IsNameValid");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Applies project changes.
        /// </summary>
        public void ApplyChanges()
        {
            // Decision table: no right to change sharing gives false; initially shared and still
            // shared updates the ACL; shared to unshared disables sharing; unshared to shared
            // enables it; unshared and still unshared gives false.
            if (SharingConfigPanelModel.CanChangeSharing)
            {
                if (isInitiallyShared)
                {
                    if (SharingConfigPanelModel.IsShared)
                    {
                        UpdateACL();
                    }
                    else
                    {
                        // The enable and disable paths are iterators run by Continuation because
                        // they must wait for an asynchronous name lookup partway through.
                        Continuation.Invoke(DisableSharing);
                    }
                }
                else
                {
                    if (SharingConfigPanelModel.IsShared)
                    {
                        Continuation.Invoke(EnableSharing);
                    }
                    else
                    {
                        NotifyApplyChangesCompleted(false);
                    }
                }
            }
            else
            {
                NotifyApplyChangesCompleted(false);
            }
        }

        /// <summary>
        /// Updates the ACL of the project.
        /// </summary>
        private void UpdateACL()
        {
            // The callback ignores the returned model and reports success.
            projectService.UpdateAccessControlList(SharingConfigPanelModel.Acl,
                projectModel =>
                    {
                        NotifyApplyChangesCompleted(true);
                    });
        }

        /// <summary>
        /// Enables the sharing of the project.
        /// </summary>
        private System.Collections.IEnumerator EnableSharing(Continuation continuation)
        {
            bool exists = false;
            // The callback stores the shared-side names for later validation and sets exists; its
            // continuation.DoNext call advances the iterator past the yield below, so the check
            // after it sees the fetched result.
            projectService.GetShareProjectNames(names =>
                {
                    this.otherNames = names;
                    exists = Array.IndexOf(otherNames, this.RepositoryName) != -1;
                    continuation.DoNext();
                });
            yield return null;

            // On a name clash, ApplyChangesCompleted is not raised; ContainsSameName and the event
            // hand control back to the view so that a new RepositoryName can be entered.
            if (exists)
            {
                this.ContainsSameName = true;
                this.NotifySameProjectNameFound();
            }
            else
            {
                this.projectService.EnableSharing(this.RepositoryName,
                                                  this.SharingConfigPanelModel.Acl,
                                                  (projectModel) =>
                {
                    NotifyApplyChangesCompleted(true);
                });
            }
        }

        /// <summary>
        /// Disables the sharing of the project.
        /// </summary>
        private System.Collections.IEnumerator DisableSharing(Continuation continuation)
        {
            bool exists = false;
            // Same pattern as EnableSharing, but checked against the home-side names, where the
            // unshared project would go.
            projectService.GetHomeProjectNames(names =>
            {
                this.otherNames = names;
                exists = Array.IndexOf(otherNames, this.RepositoryName) != -1;
                continuation.DoNext();
            });
            yield return null;

            if (exists)
            {
                this.ContainsSameName = true;
                this.NotifySameProjectNameFound();
            }
            else
            {
                this.projectService.DisableSharing(this.RepositoryName,
                                               this.SharingConfigPanelModel.Acl,
                                               (projectModel) =>
                                               {
                                                   NotifyApplyChangesCompleted(true);
                                               });
            }
        }

        /// <summary>
        /// Validates the specified new name.
        /// </summary>
        /// <param name="value">The new name</param>
        /// <exception cref="ValidationException">
        /// <paramref name="value"/> violates constraints.
        /// </exception>
        private void ValidateNewName(string value)
        {
            // Each failure sets IsNameValid to false before throwing, so bindings on IsNameValid
            // update even though the value is rejected.
            if (String.IsNullOrEmpty(value))
            {
                IsNameValid = false;
                throw new ValidationException(ProjectPropertyStrings.ProjectNameRequiredErrorMessage);
            }

            var result = FileNameValidator.ValidateFileName(value);
            if (result != ValidationResult.Success)
            {
                IsNameValid = false;
                throw new ValidationException(result.ErrorMessage);
            }

            // A name found in otherNames is rejected only when the sharing state differs from the
            // initial one. Example: initially shared, now unshared, and the name appears in the
            // home list gives the non-shared duplicate error; if the state is unchanged, the same
            // name passes.
            if (Array.IndexOf(otherNames, value) != -1)
            {
                if (this.isInitiallyShared && !this.SharingConfigPanelModel.IsShared)
                {
                    IsNameValid = false;
                    throw new ValidationException(ProjectPropertyStrings.DuplicateNonSharedProjectNameErrorMessage);
                }
                if (!this.isInitiallyShared && this.SharingConfigPanelModel.IsShared)
                {
                    IsNameValid = false;
                    throw new ValidationException(ProjectPropertyStrings.DuplicateSharedProjectNameErrorMessage);
                }
            }
            // Reached only when all checks pass, which clears an earlier failure.
            this.IsNameValid = true;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {

            // Runs asynchronously, so the panel stays empty and CanChangeSharing stays false until
            // the callback fills them.
            projectService.GetAccessControlList(project.RepositoryPath,
                acl =>
                {
                    SharingConfigPanelModel.Acl = acl;
                    isInitiallyShared = acl.IsShared;

                    var loginUser = Studio.StudioContext.LoginUser;
                    // Only root users or the ACL's owner may change sharing.
                    SharingConfigPanelModel.CanChangeSharing = loginUser.IsRoot || loginUser.IsSameUser(acl.Owner);

                    // Adds entries in the order of groups and users.
                    foreach (var entry in acl.Groups)
                    {
                        SharingConfigPanelModel.Entries.Add(new ACLEntry(entry));
                    }
                    foreach (var entry in acl.Users)
                    {
                        SharingConfigPanelModel.Entries.Add(new ACLEntry(entry));
                    }
                    // Setting SelectedEntry and IsShared each recompute CanChangePermissions
                    // through the panel model's handlers; the next lines then set the final
                    // values.
                    SharingConfigPanelModel.SelectedEntry = SharingConfigPanelModel.Entries[0];
                    SharingConfigPanelModel.IsShared = isInitiallyShared;
                    // Overrides whatever the two setters above computed: permissions are editable
                    // only for a user who may change sharing on a project that is currently
                    // shared.
                    SharingConfigPanelModel.CanChangePermissions = SharingConfigPanelModel.CanChangeSharing && IsShared;
                    SharingConfigPanelModel.SharingCheckBoxVisibility = Visibility.Visible;
                });
        }

        /// <summary>
        /// Notifies that project changes are applied.
        /// </summary>
        /// <param name="updated">
        /// <c>true</c> if applying project changes succeeded;
        /// <c>false</c> otherwise.
        /// </param>
        private void NotifyApplyChangesCompleted(bool updated)
        {
            // Called with true after a successful service call and false when nothing was sent.
            ApplyChangesCompleted(this, new ApplyChangesCompletedEventArgs(updated));
        }

        /// <summary>
        /// Notifies that the same project name is found.
        /// </summary>
        private void NotifySameProjectNameFound()
        {
            SameProjectNameFound(this, EventArgs.Empty);
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }
}
