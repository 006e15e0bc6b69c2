/*
 * Shows a modal list of the projects the project service returns, sorted, and reports the user's
 * choice through Closed. The OK and Cancel handlers only record a result and close. The chosen
 * project is read, and Closed raised, only when the window state turns Hidden. Any way of hiding
 * the window reports through that one path, and anything but OK reports a null project.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Interactions;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Chooser;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Chooser
{
    /// <summary>
    /// Lets the user pick one of the projects of My Projects; the start page opens the chosen one
    /// in the designer.
    /// </summary>
    public partial class ProjectChooser : XamDialogWindow
    {
        /// <summary>
        /// Raised once the window is hidden, with the result and the chosen project (null unless OK).
        /// </summary>
        public event EventHandler<ProjectChooserClosedEventArgs> Closed = delegate { };

        /// <summary>
        /// Starts as Cancel and becomes OK only through the OK button with a row selected, so
        /// closing the window any other way reports Cancel.
        /// </summary>
        private ProjectChooserResult result = ProjectChooserResult.Cancel;

        public ProjectChooser()
        {
            InitializeComponent();
            Header = ProjectChooserStrings.Title;
            // Array.Sort without a comparer uses the projects' own ordering, so ProjectMetaData
            // must be comparable or the sort throws InvalidOperationException.
            ProjectMetaData[] projects = Studio.StudioContext.GetService<IProjectService>().GetProjectList();
            Array.Sort(projects);
            ProjectListBox.ItemsSource = projects;
        }

        public void Show(Panel owner)
        {
            DialogUtil.ShowModalDialog(owner, this);
        }

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            // With no row chosen, OK does nothing and the dialog stays open, so it never closes as
            // OK with nothing selected.
            if (ProjectListBox.SelectedItem == null)
            {
                return;
            }
            result = ProjectChooserResult.OK;
            Close();
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            result = ProjectChooserResult.Cancel;
            Close();
        }

        private void OnWindowStateChanged(object sender, WindowStateChangedEventArgs e)
        {
            if (e.NewWindowState == Infragistics.Controls.Interactions.WindowState.Hidden)
            {
                // The selection is read here, at hide time, not at the OK click; for any result
                // but OK the event carries null.
                ProjectMetaData selected = result == ProjectChooserResult.OK ? (ProjectMetaData)ProjectListBox.SelectedItem : null;
                Closed(this, new ProjectChooserClosedEventArgs(result, selected));
            }
        }
    }

    public class ProjectChooserClosedEventArgs : EventArgs
    {
        private readonly ProjectChooserResult result;
        private readonly ProjectMetaData selectedProject;

        public ProjectChooserClosedEventArgs(ProjectChooserResult result, ProjectMetaData selectedProject)
        {
            this.result = result;
            this.selectedProject = selectedProject;
        }

        public ProjectChooserResult Result
        {
            get { return result; }
        }

        public ProjectMetaData SelectedProject
        {
            get { return selectedProject; }
        }
    }
}
