/*
 * Loads a project's version history asynchronously and wraps each entry in a VersionViewModel
 * whose TagChanged event this class follows. Versions stays null until the service callback
 * assigns it. Each tag change re-evaluates whether any version differs, and the answer drives the
 * wizard's Finish button through the shared ButtonModel. UpdateTags gathers only the changed
 * versions into one TagArgs request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Tag
{
    public class TagConfigViewModel : INotifyPropertyChanged
    {
        private readonly IProjectService projectService;
        private readonly string repositoryPath;
        private readonly ButtonModel buttonModel;
        private VersionViewModel[] versions;

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public TagConfigViewModel(string repositoryPath, ButtonModel buttonModel)
        {
            this.repositoryPath = repositoryPath;
            this.buttonModel = buttonModel;
            this.projectService = Studio.StudioContext.GetService<IProjectService>();

            projectService.GetVersionHistory(repositoryPath,
            versionInfos =>
            {
                var versionList = new List<VersionViewModel>();
                foreach (var versionInfo in versionInfos)
                {
                    var versionViewModel = new VersionViewModel(versionInfo);
                    // Subscribing here lets every tag edit in the grid reach OnTagChanged.
                    versionViewModel.TagChanged += OnTagChanged;
                    versionList.Add(versionViewModel);
                }
                Versions = versionList.ToArray();
            });
        }

        public void UpdateTags()
        {
            // Only versions whose HasChange is true are added. Example: with five versions and two
            // retagged, the request carries two version/tag pairs.
            var tagArgs = new ProjectService.TagArgs(repositoryPath);
            foreach (var version in Versions)
            {
                if (version.HasChange)
                {
                    tagArgs.AddTag(version.Version, version.Tag);
                }
            }

            // No callback is passed, so this class receives no completion result for the update.
            projectService.UpdateTags(tagArgs, null);
        }

        public VersionViewModel[] Versions
        {
            get { return versions; }
            set
            {
                versions = value;
                NotifyPropertyChanged("Versions");
            }
        }

        private void OnTagChanged(object sender, EventArgs e)
        {
            // Finish is enabled as soon as one version reports a change. If none do, for example
            // after the only changed tag stops reporting HasChange, it is disabled again.
            foreach (var version in Versions)
            {
                if (version.HasChange)
                {
                    buttonModel.IsFinishEnabled = true;
                    return;
                }
            }
            buttonModel.IsFinishEnabled = false;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
