/*
 * Code-behind for the wizard page shown when an uploaded repository's project name already exists.
 * It fills in the message with the project name and binds a ProjectRepositorySaveOptionViewModel
 * that shares the wizard's ButtonModel. It passes the Finish click to that view model so the
 * chosen option is written into the upload info.
 */
using System.ComponentModel;
using System.Windows;

using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Upload;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Upload
{
    public partial class ProjectRepositorySaveOptionPage
    {
        public ProjectRepositorySaveOptionPage(
            ProjectUploadInfo info,
            ProjectMetaData[] projects,
            ButtonModel buttonModel)
        {
            InitializeComponent();
            MessageTextBlock.Text = string.Format(ProjectUploadStrings.ProjectRepositoryMessage, info.ProjectName);
            DataContext = new ProjectRepositorySaveOptionViewModel(info, projects, buttonModel);
            FinishClicked += OnFinishClicked;
        }

        public override void InitButtons()
        {
            BackButtonVisibility = Visibility.Collapsed;
            NextButtonVisibility = Visibility.Collapsed;

            // Finish starts disabled; the view model sets IsFinishEnabled on the ButtonModel it
            // was given once a usable option is chosen.
            IsFinishEnabled = false;
            IsCancelEnabled = true;
        }

        private void OnRenameRadioChecked(object sender, RoutedEventArgs e)
        {
            // Focus is deferred through the dispatcher so it runs after the radio button's check
            // event has been handled.
            Dispatcher.BeginInvoke(() => NewNameTextBox.Focus());
        }

        private void OnNewNameTextBoxTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            ValidationUtil.Validate(NewNameTextBox);
        }

        private void OnFinishClicked(object sender, CancelEventArgs e)
        {
            // Relies on the constructor having set DataContext to this view model type.
            var vm = (ProjectRepositorySaveOptionViewModel)DataContext;
            vm.Finish();
        }
    }
}
