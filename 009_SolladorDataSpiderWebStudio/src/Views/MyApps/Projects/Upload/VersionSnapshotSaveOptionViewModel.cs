/*
 * Holds the overwrite-or-rename choice for the snapshot save page and decides when Finish may be
 * enabled. Each setter notifies bindings and calls OnValueChanged, which sets IsFinishEnabled on
 * the shared button model. Finish then copies the choice into the ProjectUploadInfo. The new name
 * starts as a name suggested from the existing projects and is checked on every set. A failed
 * check is rethrown so the binding can show the error.
 */
using System;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Upload;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Upload
{
	public class VersionSnapshotSaveOptionViewModel : INotifyPropertyChanged
	{
		private readonly ProjectUploadInfo info;
		private readonly ProjectMetaData[] projects;
		private readonly ButtonModel buttonModel;
		private bool allowOverwrite;
		private bool allowRename;
		private int selectedIndex;
		private string newName;
		
		public event PropertyChangedEventHandler PropertyChanged = delegate { };
		/// <summary>
		/// Cleared when a name fails CheckName, and set again only when a later name passes.
		/// </summary>
		bool isNameValid = true;
		
		public VersionSnapshotSaveOptionViewModel(ProjectUploadInfo info, ProjectMetaData[] projects, ButtonModel buttonModel)
		{
			this.info = info;
			this.projects = projects;
			this.buttonModel = buttonModel;
			newName = ProjectUploadUtil.NewName(projects, info.ProjectName);
		}
		
		/// <summary>
		/// Any state other than overwrite is saved as a rename. Overwrite uses the repository path
		/// of the project at selectedIndex.
		/// </summary>
		public void Finish()
		{
			if (allowOverwrite) {
				info.ProjectSaveOption = ProjectUploadInfo.SaveOption.Overwrite;
				info.OverwritePath = projects[selectedIndex].RepositoryPath;
			} else {
				info.ProjectSaveOption = ProjectUploadInfo.SaveOption.Rename;
				info.NewName = newName;
			}
		}

		public bool AllowOverwrite {
			get { return allowOverwrite; }
			set {
				allowOverwrite = value;
				NotifyPropertyChanged("AllowOverwrite");
				OnValueChanged();
			}
		}
		
		/// <summary>
		/// A single placeholder entry shown in the combo box when there are no projects, so the
		/// list displays a message instead of being empty.
		/// </summary>
		static readonly ProjectMetaData[] FakeProjectArray = new[] {
			new ProjectMetaData { Name = ProjectUploadStrings.NoExistingProjectsMessage }
		};
		
		public ProjectMetaData[] Projects {
			get { return IsProjectsAvailable ? projects : FakeProjectArray; }
		}
		
		public bool IsProjectsAvailable {
			get { return projects != null && projects.Length > 0; }
		}
		
		public int SelectedIndex {
			get { return selectedIndex; }
			set {
				selectedIndex = value;
				NotifyPropertyChanged("SelectedIndex");
			}
		}
		
		public bool AllowRename {
			get { return allowRename; }
			set {
				allowRename = value;
				NotifyPropertyChanged("AllowRename");
				OnValueChanged();
			}
		}
		
		public string NewName {
			get { return newName; }
			set {
				// CheckName throws before the field is assigned, so a rejected value never
				// replaces newName. Only a passing value resets isNameValid.
				CheckName(value);
				newName = value;
				isNameValid = true;
				NotifyPropertyChanged("NewName");
				OnValueChanged();
			}
		}
		
		void CheckName(string name)
		{
			try {
				ProjectUploadUtil.CheckName(projects, name);
			} catch (Exception e) {
				isNameValid = false;
				OnValueChanged();
				throw e;
			}
		}
		
		void OnValueChanged()
		{
			// Example: overwrite checked with index 0 enables Finish. Rename checked after a
			// rejected name keeps it disabled until a valid name is set.
			if (allowOverwrite && selectedIndex != -1) {
				buttonModel.IsFinishEnabled = true;
			} else if (allowRename && isNameValid) {
				buttonModel.IsFinishEnabled = true;
			} else {
				buttonModel.IsFinishEnabled = false;
			}
		}

		void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
