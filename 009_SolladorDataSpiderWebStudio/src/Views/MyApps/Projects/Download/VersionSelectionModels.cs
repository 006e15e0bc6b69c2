/*
 * Backs a download wizard page where the user picks one project version or all of its history.
 * VersionSelectionViewModel builds a VersionSelectionPageModel around the wizard's shared
 * ButtonModel. It sets the all-history flags from whether the login user owns the project or is
 * root. It then fills Versions through a callback from the project service. The page model
 * recomputes the Finish button whenever the all-history flags or the selected version change,
 * while Back and Next stay disabled.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Download
{
    public class VersionSelectionPageModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Wizard button state shared with the hosting wizard; this model only writes to it.
        /// </summary>
        private readonly ButtonModel buttonModel;
        
        private bool canDownloadAllVersions;
        private bool isAllHistoryChecked;
        private ProjectVersionInfo selectedVersion;

        public VersionSelectionPageModel(ButtonModel buttonModel)
        {
            this.buttonModel = buttonModel;
            // Finish starts enabled here; the flag setters that InitializeModel calls recompute it
            // straight away.
            buttonModel.IsBackEnabled = false;
            buttonModel.IsNextEnabled = false;
            buttonModel.IsFinishEnabled = true;
            buttonModel.IsCancelEnabled = true;
        }

        public Collection<ProjectVersionInfo> Versions
        {
            get
            {
                return versions;
            }
        }

        public bool CanDownloadAllVersions
        {
            get
            {
                return canDownloadAllVersions;
            }
            set
            {
                this.canDownloadAllVersions = value;
                this.NotifyPropertyChanged("CanDownloadAllVersions");
                // ToggleFinishEnabled never reads this flag, so setting it only re-applies the
                // rule based on IsAllHistoryChecked and SelectedVersion.
                this.ToggleFinishEnabled();
            }
        }

        public bool IsAllHistoryChecked
        {
            get
            {
                return isAllHistoryChecked;
            }
            set
            {
                this.isAllHistoryChecked = value;
                this.NotifyPropertyChanged("IsAllHistoryChecked");
                this.ToggleFinishEnabled();
            }
        }

        public ProjectVersionInfo SelectedVersion
        {
            get
            {
                return selectedVersion;
            }
            set
            {
                // Unlike the two flags, this setter raises no PropertyChanged; it only updates the
                // Finish button.
                selectedVersion = value;
                this.ToggleFinishEnabled();
            }
        }

        /// <summary>
        /// Finish is enabled when all history is checked, whatever the selection; otherwise a
        /// version must be selected. For example, a non-owner with nothing picked has
        /// IsAllHistoryChecked false and SelectedVersion null, so Finish is disabled.
        /// </summary>
        public void ToggleFinishEnabled()
        {
            if (isAllHistoryChecked)
            {
                buttonModel.IsFinishEnabled = true;
            }
            else
            {
                buttonModel.IsFinishEnabled = SelectedVersion != null;
            }
        }

        /// <summary>
        /// The empty default handler means NotifyPropertyChanged can raise the event without a null
        /// check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) =>
                                                                       {
                                                                       };

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// ObservableCollection lets bound views see each Add made by the history callback, even
        /// though the property exposes it as a plain Collection.
        /// </summary>
        private readonly ObservableCollection<ProjectVersionInfo> versions = new ObservableCollection<ProjectVersionInfo>();
    }

    public class VersionSelectionViewModel
    {
        private readonly string repositoryPath;
        private readonly VersionSelectionPageModel model;
        private readonly IProjectService projectService;

        public VersionSelectionViewModel(string repositoryPath, ButtonModel buttonModel)
        {
            this.repositoryPath = repositoryPath;
            model = new VersionSelectionPageModel(buttonModel);
            // The project service is resolved once from the studio context and then reused for
            // metadata and history.
            projectService = Studio.StudioContext.GetService<IProjectService>();
            InitializeModel();
        }

        public string RepositoryPath
        {
            get
            {
                return repositoryPath;
            }
        }

        public string ProjectName
        {
            get
            {
                FilePath dbPath = new FilePath(repositoryPath);
                return dbPath.Name;
            }
        }

        public VersionSelectionPageModel Model
        {
            get
            {
                return model;
            }
        }

        public void SelectedVersionChanged(ProjectVersionInfo versionInfo)
        {
            model.SelectedVersion = versionInfo;
        }

        private void InitializeModel()
        {
            ProjectMetaData metaData = projectService.GetProjectModel(repositoryPath);
            var currentUser = Studio.StudioContext.LoginUser;
            // Only the project owner or a root user gets the all-versions option, and it starts
            // checked for them.
            bool isOwner = currentUser.IsSameUser(metaData.Owner) || currentUser.IsRoot;
            model.CanDownloadAllVersions = isOwner;
            model.IsAllHistoryChecked = isOwner;
            // Each version from the callback is appended in the order received; Versions is never
            // cleared, so every call adds to the existing entries.
            projectService.GetVersionHistory(repositoryPath, versionInfos =>
                                                                 {
                                                                     foreach (ProjectVersionInfo versionInfo in versionInfos)
                                                                     {
                                                                         model.Versions.Add(versionInfo);
                                                                     }
                                                                 });
        }
    }
}
