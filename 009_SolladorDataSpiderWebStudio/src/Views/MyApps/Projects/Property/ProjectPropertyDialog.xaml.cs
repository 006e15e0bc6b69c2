/*
 * Modal dialog for editing a project's properties, with a ProjectPropertyViewModel as its
 * DataContext. OK asks the view model to apply changes and closes only when ApplyChangesCompleted
 * fires, recording OK and whether anything was updated. Cancel closes at once. The dialog's Closed
 * event fires when the window state becomes Hidden and carries the result and the update flag.
 * When the view model reports a duplicate name, the name editor is revalidated and gets focus
 * back.
 */
#region Imports
using System;
using System.Windows;
using System.Windows.Controls;

using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Property;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Util;


using Infragistics.Controls.Interactions;
#endregion

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Property
{
	public partial class ProjectPropertyDialog : XamDialogWindow
	{
		public event ProjectPropertyDialogClosedEventHandler Closed = delegate { };
		/// <summary>
		/// Starts as Cancel, so a close by any route other than a completed OK reports Cancel.
		/// </summary>
		ProjectPropertyDialogResult result = ProjectPropertyDialogResult.Cancel;
		bool updated;
		#region constructor

		/// <summary>
		/// Opens on the General tab.
		/// </summary>
		public ProjectPropertyDialog(ProjectMetaData projectModel) : this(projectModel, PropertyTabSelection.General)
		{
		}

		public ProjectPropertyDialog(ProjectMetaData projectModel, PropertyTabSelection tabSelection)
		{
			InitializeComponent();
			Header = string.Format(ProjectPropertyStrings.Title, projectModel.Name);
			ProjectPropertyViewModel viewModel = new ProjectPropertyViewModel(projectModel);
			viewModel.SameProjectNameFound += OnSameProjectNameFound;
			DataContext = viewModel;
			SelectTab(tabSelection);
		}
		#endregion

		#region public members
		public void Show(Panel owner)
		{
			DialogUtil.ShowModalDialog(owner, this);
		}
		#endregion

		#region private members
		void SelectTab(PropertyTabSelection tabSelection)
		{
			// Any other selection value leaves the tab control's default selection in place.
			switch (tabSelection)
			{
				case PropertyTabSelection.General:
					PropertyTabControl.SelectedItem = GeneralTabItem;
					break;
				case PropertyTabSelection.Sharing:
					PropertyTabControl.SelectedItem = SharingTabItem;
					break;
			}
		}

		void OnSameProjectNameFound(object sender, EventArgs e)
		{
			ValidationUtil.Validate(ProjectNameEditor);
			// Focus is queued on the dispatcher, so it runs after the current handler has
			// finished.
			this.Dispatcher.BeginInvoke(delegate {
				ProjectNameEditor.Focus();
			});
		}
		#endregion

		#region UI Event handlers

		void OnNameTextChanged(object sender, TextChangedEventArgs e)
		{
			ValidationUtil.Validate(ProjectNameEditor);
		}

		void OnOKButtonClick(object sender, RoutedEventArgs e)
		{
			ProjectPropertyViewModel viewModel = (ProjectPropertyViewModel)DataContext;
			// The result and the update flag are set before Close, so the Hidden-state handler
			// reports them.
			viewModel.ApplyChangesCompleted += (obj, evnt) => {
				result = ProjectPropertyDialogResult.OK;
				updated = evnt.IsUpdated;
				Close();
			};
			viewModel.ApplyChanges();
		}

		void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			result = ProjectPropertyDialogResult.Cancel;
			Close();
		}

		void OnWindowStateChanged(object sender, WindowStateChangedEventArgs e)
		{
			// Hidden is treated as closed, and only then are listeners told the outcome.
			if (e.NewWindowState == Infragistics.Controls.Interactions.WindowState.Hidden)
			{
				Closed(this, new ProjectPropertyDialogClosedEventArgs(result, updated));
			}
		}
		#endregion
	}

	#region event types
	public class ProjectPropertyDialogClosedEventArgs : EventArgs
	{
		readonly ProjectPropertyDialogResult result;
		readonly bool updated;

		public ProjectPropertyDialogClosedEventArgs(ProjectPropertyDialogResult result, bool updated)
		{
			this.result = result;
			this.updated = updated;
		}

		public ProjectPropertyDialogResult Result
		{
			get
			{
				return result;
			}
		}

		public bool IsUpdated
		{
			get
			{
				return updated;
			}
		}
	}

	/// <summary>
	/// Carries whether ApplyChanges changed anything. The dialog copies this into its own
	/// closed-event arguments.
	/// </summary>
	public class ApplyChangesCompletedEventArgs : EventArgs
	{
		readonly bool updated;

		public ApplyChangesCompletedEventArgs(bool updated)
		{
			this.updated = updated;
		}

		public bool IsUpdated
		{
			get
			{
				return updated;
			}
		}
	}
	#endregion
}
