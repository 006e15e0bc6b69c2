/*
 * Shows the server sessions in a grid and lets the user invalidate one of them. The panel creates
 * its own SessionViewModel when it is constructed. It remembers the last selected session in
 * Selected as the grid selection changes, and after the view model reports a reload it selects
 * that session again by Id. Invalidation asks for confirmation first and is refused for the
 * session the view model reports as current.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.TaskManager;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager
{
	public partial class SessionPanel : UserControl
	{
		public SessionPanel()
		{
			InitializeComponent();
			this.DataContext = new SessionViewModel( Studio.StudioContext );
		}

		public SessionViewModel ViewModel
		{
			get { return ControlUtil.CastDataContext<SessionViewModel>( this ); }
		}

		/// <summary>
		/// Kept apart from the grid selection so the user's choice survives a reload that replaces
		/// the grid rows.
		/// </summary>
		private SessionInfo Selected
		{
			get;
			set;
		}

		private void OnLoaded( object sender, RoutedEventArgs e )
		{
			this.ViewModel.SessionInfosReloaded += this.OnSessionInfosReloaded;
		}

		private void OnSessionInfosReloaded( object sender, EventArgs e )
		{
			if (this.Selected != null)
			{
				// Rows are matched by Id because a reload brings new SessionInfo objects. Every
				// row with a matching Id is added to the selection.
				foreach (Row row in this.SessionGrid.Rows)
				{
					if (( (SessionInfo) row.Data ).Id == this.Selected.Id)
					{
						this.SessionGrid.SelectionSettings.SelectedRows.Add( row );
					}
				}
			}
		}

		private void OnSessionGridSelectedRowsCollectionChanged( object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e )
		{
			// An empty selection leaves Selected unchanged, so the last choice can still be
			// selected again after a reload.
			if (this.SessionGrid.SelectionSettings.SelectedRows.Count > 0)
			{
				this.Selected = (SessionInfo) this.SessionGrid.SelectionSettings.SelectedRows[0].Data;
			}
		}

		private void OnSessionGridColumnResizing(object sender, CancellableColumnResizingEventArgs e)
		{
			// IsColumnResizing stays true until OnSessionGridColumnResized sets it back to false.
			this.ViewModel.IsColumnResizing = true;
		}

		private void OnSessionGridColumnResized(object sender, ColumnResizedEventArgs e)
		{
			this.ViewModel.IsColumnResizing = false;
		}

		private void OnInvalidateButtonClick( object sender, RoutedEventArgs e )
		{
			if (this.SessionGrid.SelectionSettings.SelectedRows.Count > 0)
			{
				// If the selected session's Id equals CurrentSessionId, the user only sees an
				// informational dialog and nothing is invalidated.
				if (this.Selected.Id == this.ViewModel.CurrentSessionId)
				{
					MessageDialog dialog = new MessageDialog(
						TaskManagerStrings.CannotInvalidateSelfDialogHeader,
						TaskManagerStrings.CannotInvalidateSelfDialogSummary,
						TaskManagerStrings.CannotInvalidateSelfDialogMessage
					);
					dialog.Show( GetTaskManagerLayoutRoot() );
				}
				else
				{
					WarningDialog dialog = new WarningDialog(
						TaskManagerStrings.InvalidateSessionConfirmDialogHeader,
						TaskManagerStrings.InvalidateSessionConfirmDialogSummary,
						TaskManagerStrings.InvalidateSessionConfirmDialogMessage
					);
					dialog.Closed += this.OnWarningDialogClosed;
					dialog.Show( GetTaskManagerLayoutRoot() );
				}
			}
		}

		private void OnWarningDialogClosed( object sender, WarningDialogClosedEventArgs e )
		{
			// Selected is read when the dialog closes, so the Id sent is the one selected at that
			// moment, not when the button was clicked.
			if (e.Result == WarningDialogResult.OK && this.Selected != null)
			{
				this.ViewModel.Invalidate( this.Selected.Id );
			}
		}

		private Panel GetTaskManagerLayoutRoot()
		{
			return ControlUtil.FindChild<TaskManagerMainPanel>( MainPanel.ApplicationPanel ).LayoutRoot;
		}
	}
}
