/*
 * Grid panel that lists script executions from a ScriptProcessViewModel and offers a kill action
 * behind a confirmation dialog. The selected row's ExecutionInfo is remembered in Selected. It is
 * reselected when the view model reloads its list, and it is the kill target once the dialog
 * closes with OK. Column resizing is reported to the view model through IsColumnResizing, which is
 * set when resizing starts and cleared when it finishes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.TaskManager;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Infragistics;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager
{
	public partial class ScriptProcessPanel : UserControl
	{
		#region Constructor

		public ScriptProcessPanel()
		{
			InitializeComponent();
			DataContext = new ScriptProcessViewModel(Studio.StudioContext);
		}

		#endregion

		#region Property

		public ScriptProcessViewModel ViewModel
		{
			get { return ControlUtil.CastDataContext<ScriptProcessViewModel>(this); }
		}

		/// <summary>
		/// Last selected execution. It is not cleared when the selection becomes empty, so it keeps
		/// the previous row.
		/// </summary>
		private ExecutionInfo Selected { get; set; }

		#endregion

		#region EventHandler

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			ViewModel.ExecutionInfosReloaded += OnExecutionInfosReloaded;
		}

		private void OnExecutionInfosReloaded(object sender, EventArgs e)
		{
			if (Selected != null)
			{
				// Rows are matched by Id rather than by object, and each matching row is added to
				// the selection.
				foreach (var row in ScriptProcessGrid.Rows)
				{
					if (((ExecutionInfo)row.Data).Id == Selected.Id)
						ScriptProcessGrid.SelectionSettings.SelectedRows.Add(row);
				}
			}
		}

		private void OnMaxExecutionCountTextChanged(object sender, TextChangedEventArgs e)
		{
			ViewModel.ValidationService.Validate();
		}

		private void OnKillButtonClick(object sender, RoutedEventArgs e)
		{
			// The dialog opens only when a row is selected; the kill itself waits for
			// OnWarningDialogClosed.
			if (ScriptProcessGrid.SelectionSettings.SelectedRows.Count > 0)
			{
			    var dialog = new WarningDialog(TaskManagerStrings.KillProcessConfirmDialogHeader, TaskManagerStrings.KillProcessConfirmDialogSummary, TaskManagerStrings.KillProcessConfirmDialogMessage);
				dialog.Closed += OnWarningDialogClosed;
				dialog.Show(ControlUtil.FindChild<TaskManagerMainPanel>(MainPanel.ApplicationPanel).LayoutRoot);				
			}
		}

		private void OnWarningDialogClosed(object sender, WarningDialogClosedEventArgs e)
		{
			// Kills the execution held in Selected at the time the dialog closes, not at the time
			// it opened.
			if (e.Result == WarningDialogResult.OK && Selected != null)
				ViewModel.KillExecution(Selected.Id);
		}

		private void OnScriptProcessGridSelectedRowsCollectionChanged(object sender, Infragistics.Controls.Grids.SelectionCollectionChangedEventArgs<Infragistics.Controls.Grids.SelectedRowsCollection> e)
		{
			if (ScriptProcessGrid.SelectionSettings.SelectedRows.Count > 0)
				Selected = (ExecutionInfo)ScriptProcessGrid.SelectionSettings.SelectedRows[0].Data;
		}
		
		private void OnScriptProcessGridColumnResizing(object sender, CancellableColumnResizingEventArgs e)
		{
			ViewModel.IsColumnResizing = true;
		}

		private void OnScriptProcessGridColumnResized(object sender, ColumnResizedEventArgs e)
		{
			ViewModel.IsColumnResizing = false;
		}
		#endregion
	}
}
