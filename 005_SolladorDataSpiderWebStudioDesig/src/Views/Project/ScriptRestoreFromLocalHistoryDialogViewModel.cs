/*
 * Drives a dialog that restores a script to a version picked from its local history. Selecting a
 * grid row stores that version and enables the complete command. Running the command asks for
 * confirmation. On Yes, it checks the script lock through IScriptService and, unless another user
 * holds the lock, requests the restore for the selected version's Modified time and closes the
 * dialog. RestoreCompleted is raised from the restore callback, and the dialog model exposes an
 * observable version list for binding.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Models;
using static Sollador.DataSpider.WebStudio.Views.Studio;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
	public class ScriptRestoreFromLocalHistoryDialogViewModel
	{
		public delegate void RestoreCompletedEventHandler(object sender, ScriptRestoreFromLocalHistoryCompletedEventArgs e);
		public event RestoreCompletedEventHandler RestoreCompleted;

		private readonly ScriptRestoreFromLocalHistoryDialog dialog;
		private readonly ScriptModel script;
		private readonly ScriptRestoreFromLocalHistoryDialogModel model = new ScriptRestoreFromLocalHistoryDialogModel();
		private readonly SimpleCommand completeCommand;
		private readonly SimpleCommand cancelCommand;
		private ScriptFromLocalHistoryDisplayVersionInfo selectedVersion;

		public ScriptRestoreFromLocalHistoryDialogViewModel(DesignerContext context, ScriptRestoreFromLocalHistoryDialog dialog, ScriptModel script)
		{
			this.dialog = dialog;
			this.script = script;
			// The handler uses completeCommand, which is assigned below, so it relies on no
			// selection change arriving before that assignment.
			dialog.XamGrid.SelectedRowsCollectionChanged += (s, e) =>
			{
				if (e.NewSelectedItems.Count > 0)
				{
					// Only the first newly selected row is kept; its Data is cast to
					// ScriptFromLocalHistoryDisplayVersionInfo, so grid rows must carry that type.
					this.selectedVersion = (ScriptFromLocalHistoryDisplayVersionInfo)e.NewSelectedItems[0].Data;
					this.completeCommand.IsEnabled = true;
				}
				else
				{
					this.selectedVersion = null;
					this.completeCommand.IsEnabled = false;
				}
			};

			this.completeCommand = new SimpleCommand();
			// Disabled until a row is selected, so selectedVersion has been set by the selection
			// handler whenever the command can run.
			this.completeCommand.IsEnabled = false;
			this.completeCommand.ExecuteAction = delegate(object param)
			{
				ConfirmDialog restoreConfirm = new ConfirmDialog(ProjectStrings.RestoreScriptTitle, ProjectStrings.RestoreScriptConfirmMessage);
				restoreConfirm.Closed += (s, e) =>
				{
					// Any other option does nothing, leaving the history dialog open.
					if (e.Option == ConfirmDialogOption.Yes)
					{
						var scriptService = context.GetService<IScriptService>();
						scriptService.GetScriptLockInfoAsync(this.script, (status, info) =>
						{
							// When another user holds the lock, the holder's name and lock date
							// are shown and the method returns, leaving this dialog open; any
							// other status goes on to restore.
							if (status == LockStatus.LOCKED_BY_OTHERS)
							{
								string msg = string.Format(ProjectStrings.ScriptLockedAndCannotRestoreMessage, info.UserName, info.LockedDate);
								MessageDialog errorDialog = new MessageDialog(ProjectStrings.ScriptRestoreErrorDialogTitle, msg);
								errorDialog.Show(MainContentPanel);
								return;
							}

							// The version to restore is identified only by its Modified timestamp,
							// together with the script's project and ID.
							scriptService.RestoreScriptFromLocalHistory(
								this.script.Project, 
								this.script.ID, 
								this.selectedVersion.Modified, 
								() =>
								{
									if (this.RestoreCompleted != null)
									{
										this.RestoreCompleted(
											this,
											new ScriptRestoreFromLocalHistoryCompletedEventArgs());
									}
								});								

							// Close runs right after the restore is requested, not inside its
							// callback, so the dialog can be closed before RestoreCompleted fires.
							this.dialog.Close();
						});
					}
				};
				restoreConfirm.Show(MainContentPanel);
			};

			this.cancelCommand = new SimpleCommand();
			this.cancelCommand.ExecuteAction = delegate(object param)
			{
				this.dialog.Close();
			};
		}

		public ICommand CompleteCommand
		{
			get { return this.completeCommand; }
		}

		public ICommand CancelCommand
		{
			get { return this.cancelCommand; }
		}

		public ScriptRestoreFromLocalHistoryDialogModel Model
		{
			get { return this.model; }
		}
	}

	public class ScriptRestoreFromLocalHistoryCompletedEventArgs : EventArgs
	{
		public ProjectModel ProjectModel;
	}

	public class ScriptRestoreFromLocalHistoryDialogModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Starts with an empty delegate so NotifyPropertyChanged can invoke it without a null
		/// check.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };
		private ObservableCollection<ScriptFromLocalHistoryDisplayVersionInfo> projectVersions = new ObservableCollection<ScriptFromLocalHistoryDisplayVersionInfo>();
				
		public ObservableCollection<ScriptFromLocalHistoryDisplayVersionInfo> VersionInfos 
		{
			get { return this.projectVersions; }
			set
			{
				// Replacing the whole collection raises a VersionInfos change so bindings move to
				// the new instance; adds and removes inside it are reported by
				// ObservableCollection itself.
				this.projectVersions = value;
				this.NotifyPropertyChanged("VersionInfos");
			}
		}

		private void NotifyPropertyChanged(string propertyName)
		{
			this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	public class ScriptFromLocalHistoryDisplayVersionInfo
	{
		/// <summary>
		/// The timestamp that both labels a history entry and selects it when restoring.
		/// </summary>
		public DateTime Modified { get; set; }
	}
}
