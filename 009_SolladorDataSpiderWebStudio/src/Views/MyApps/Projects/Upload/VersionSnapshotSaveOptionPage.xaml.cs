/*
 * Wizard page that asks how an uploaded project is saved as a version snapshot: overwrite an
 * existing project picked from a combo box, or save under a new name. The constructor sets the
 * message, binds a view model that holds the choice, and hooks Finish so the view model writes
 * that choice into the upload info.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Upload;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Upload
{
	public partial class VersionSnapshotSaveOptionPage  : WizardDialogPage
	{
		public VersionSnapshotSaveOptionPage(ProjectUploadInfo info, ProjectMetaData[] projects, ButtonModel buttonModel)
		{
			InitializeComponent();
			
			MessageTextBlock.Text = string.Format(ProjectUploadStrings.VersionSnapshotMessage, info.ProjectName);
			DataContext = new VersionSnapshotSaveOptionViewModel(info, projects, buttonModel);
			FinishClicked += OnFinishClicked;
		}
		
		public override void InitButtons()
		{
			BackButtonVisibility = Visibility.Collapsed;
			NextButtonVisibility = Visibility.Collapsed;
			// Finish starts disabled. The view model turns it on through the button model it was
			// given once a choice is complete.
			IsFinishEnabled = false;
			IsCancelEnabled = true;
		}
		
		void OnOverwriteRadioChecked(object sender, RoutedEventArgs e)
		{
			// Focus is queued on the dispatcher so it is applied after the radio button's check
			// has been handled.
			Dispatcher.BeginInvoke(delegate { ProjectComboBox.Focus(); });
		}

		void OnRenameRadioChecked(object sender, RoutedEventArgs e)
		{
			Dispatcher.BeginInvoke(delegate { NewNameTextBox.Focus(); });
		}

		void OnNewNameTextBoxTextChanged(object sender, TextChangedEventArgs e)
		{
			// Validation runs on each keystroke, so an error shows while typing rather than only
			// on commit.
			ValidationUtil.Validate(NewNameTextBox);
		}
		
		void OnFinishClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			VersionSnapshotSaveOptionViewModel vm = (VersionSnapshotSaveOptionViewModel)this.DataContext;
			vm.Finish();
		}
	}
}
