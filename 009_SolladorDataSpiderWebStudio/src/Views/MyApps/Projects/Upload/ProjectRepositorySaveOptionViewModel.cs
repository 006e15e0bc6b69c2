/*
 * Holds the choice between overwriting an existing same-named server project and saving under a
 * new name, and keeps the wizard's Finish button in step with that choice. The constructor lists
 * the server projects whose name matches the upload, preselects the first one and proposes an
 * unused name. The setters of AllowOverwrite, AllowRename and NewName each recompute Finish
 * through OnValueChanged. Finish copies the final choice into the shared ProjectUploadInfo.
 */
using System;
using System.ComponentModel;
using System.Linq;

using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Upload
{
    public class ProjectRepositorySaveOptionViewModel : INotifyPropertyChanged
    {
        private readonly ProjectUploadInfo info;
        private readonly ProjectMetaData[] projects;
        private readonly ButtonModel buttonModel;
        /// <summary>
        /// Server projects with the uploaded project's name; SelectedIndex picks which one's
        /// repository path gets overwritten.
        /// </summary>
        private ProjectMetaData[] overwriteProjects;
        private string overwritePath;
        private int selectedIndex;
        private bool allowOverwrite;
        private bool allowRename;
        private string newName;
        /// <summary>
        /// Starts true because the proposed name is written to the field directly, without
        /// validation.
        /// </summary>
        private bool isNameValid = true;

        public ProjectRepositorySaveOptionViewModel(
            ProjectUploadInfo info,
            ProjectMetaData[] projects,
            ButtonModel buttonModel)
        {
            this.info = info;
            this.projects = projects;
            this.buttonModel = buttonModel;

            // Must be set before SelectedIndex, whose setter reads this array.
            // SaveFromRepositoryFile builds this page only when ContainsSameNameInAll finds a
            // match under the same filter, so index 0 exists.
            OverwriteProjects = ProjectUploadUtil.GetProjectList(projects, ProjectUploadUtil.AllProjectCondition)
                                                 .Where(p => p.Name == info.ProjectName)
                                                 .ToArray();

            SelectedIndex = 0;
            newName = ProjectUploadUtil.NewName(projects, info.ProjectName);
        }

        public void Finish()
        {
            // Overwrite wins if set; otherwise a rename is saved with the last name that passed
            // CheckName.
            if (allowOverwrite)
            {
                info.ProjectSaveOption = ProjectUploadInfo.SaveOption.Overwrite;
                info.OverwritePath = overwritePath;
            }
            else
            {
                info.ProjectSaveOption = ProjectUploadInfo.SaveOption.Rename;
                info.NewName = newName;
            }
        }

        public bool AllowOverwrite
        {
            get { return allowOverwrite; }
            set
            {
                allowOverwrite = value;
                NotifyPropertyChanged("AllowOverwrite");
                OnValueChanged();
            }
        }

        public bool AllowRename
        {
            get { return allowRename; }
            set
            {
                allowRename = value;
                NotifyPropertyChanged("AllowRename");
                OnValueChanged();
            }
        }

        public ProjectMetaData[] OverwriteProjects
        {
            get { return overwriteProjects; }
            set
            {
                overwriteProjects = value;
                NotifyPropertyChanged("OverwriteProjects");
            }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                NotifyPropertyChanged("SelectedIndex");

                // The value must be a valid index into OverwriteProjects; the path is cached here
                // for Finish.
                overwritePath = overwriteProjects[selectedIndex].RepositoryPath;
            }
        }

        public string NewName
        {
            get { return newName; }
            set
            {
                // An invalid name throws before the field is updated, so newName keeps the last
                // accepted value; CheckName has already disabled Finish.
                CheckName(value);
                newName = value;
                isNameValid = true;

                NotifyPropertyChanged("NewName");
                OnValueChanged();
            }
        }

        private void CheckName(string name)
        {
            try
            {
                ProjectUploadUtil.CheckName(projects, name);
            }
            catch (Exception e)
            {
                isNameValid = false;
                OnValueChanged();
                throw e;
            }
        }

        private void OnValueChanged()
        {
            // Example: the user chooses rename and types the name of an existing /home project.
            // CheckName fails, isNameValid becomes false and Finish is disabled. Choosing
            // overwrite then enables Finish regardless of the name.
            if (allowOverwrite)
            {
                buttonModel.IsFinishEnabled = true;
            }
            else if (allowRename && isNameValid)
            {
                buttonModel.IsFinishEnabled = true;
            }
            else
            {
                buttonModel.IsFinishEnabled = false;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
