/*
 * Shows the user's triggers in an Infragistics grid and carries out the trigger commands from the
 * menus, the context menus and the task panel. Menus and context menus are built from one
 * CommandDictionary, and each command reaches an IMyTriggers method. Most of those methods collect
 * the TaskItems of the selected rows and pass them to MyTriggersViewModel. Deletions are first
 * gathered in deleteList and then confirmed in a dialog. Creating or editing a trigger runs a
 * property wizard; when it finishes, a dialog asks whether to enable the trigger, then the task is
 * saved, connection-tested and the list refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Triggers;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using Sollador.DataSpider.WebStudio.Models.TriggerRetry;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.MyApps.Triggers;
using Sollador.DataSpider.WebStudio.Views.MyApps.Triggers.Dialog;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Triggers {
	using PropertyConstraints = Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
	public partial class MyTriggers : UserControl, IMyTriggers {
		/// <summary>
		/// Column key that OnCellControlAttached checks, so only last-execution-result cells can
		/// get the failure style.
		/// </summary>
		private const string ColumnLastExecutionResult = "LastExecutionResult";

		/// <summary>
		/// Tasks marked for deletion that wait for the confirmation answer; AddToDeleteList fills
		/// it and OnDeleteConfDialogClosed empties it whatever the answer.
		/// </summary>
		private readonly List<TaskItem> deleteList = new List<TaskItem>();

		private readonly MyTriggersViewModel viewModel;

		private readonly CommandDictionary commands;

		public MyTriggers() {
			InitializeComponent();

			viewModel = new MyTriggersViewModel(Studio.StudioContext);
			// The commands must exist before TaskPanel.Initialize and CreateMenu below, which both
			// read them.
			commands = new CommandDictionary(this);

			// Keeps the Paste command's enabled state in step with the view model's
			// IsPasteEnabled.
			viewModel.IsPasteEnabledChanged += OnIsPasteEnabledChanged;
			LayoutRoot.DataContext = viewModel;

			TaskPanel.Initialize(MyTriggersStrings.Title, commands);
			TaskPanel.HelpPath = HelpUtil.MyTriggersPath;
			// The footer stays hidden until a schedule trigger is selected; SetTaskPanelDisplay
			// shows it.
			TaskPanel.FooterArea.Visibility = Visibility.Collapsed;
			CreateMenu();

			XamGridUtil.AddMouseButtonRowSelectionHandler(TriggerListGrid);
			// The first item list is the context menu for a right-click on a row; the second is
			// for the grid outside rows.
			XamGridUtil.SetContextMenu(TriggerListGrid, CreateInRowMenuItems(), CreateOutRowMenuItems());
		}

		#region IMyTriggers Members

		public void Open() {
			if (TriggerListGrid.SelectionSettings.SelectedRows.Count <= 0) {
				return;
			}

			// With several rows selected, only the last entry of the selection collection is
			// opened.
			Row row = TriggerListGrid.SelectionSettings.SelectedRows[TriggerListGrid.SelectionSettings.SelectedRows.Count - 1];
			TaskItem task = (TaskItem) row.Data;
			EditTrigger(task);
		}

		public void CreateTrigger(string moduleName, string moduleLabel) {
			TriggerPropertyConfigurator configurator = viewModel.GetPropertyConfigurator(moduleName);
			LaunchTriggerEditDialog(configurator, moduleName, moduleLabel, null, OnCreateTriggerDialogClosed);
		}

		public void Delete() {
			foreach (Row row in TriggerListGrid.SelectionSettings.SelectedRows) {
				TaskItem task = (TaskItem) row.Data;
				AddToDeleteList(task);
			}
		}

		public void EnterEditMode() {
			if (TriggerListGrid.SelectionSettings.SelectedRows.Count <= 0) {
				return;
			}

			Row row = TriggerListGrid.SelectionSettings.SelectedRows[TriggerListGrid.SelectionSettings.SelectedRows.Count - 1];
			// Starts in-place editing of the Name cell, so only the last selected row is renamed.
			TriggerListGrid.EnterEditMode(row.Cells["Name"]);
		}

		public void Close() {
			Studio.Instance.CloseContentTab(this);
		}

		public void SelectAll() {
			foreach (Row row in TriggerListGrid.Rows) {
				TriggerListGrid.SelectionSettings.SelectedRows.Add(row);
			}
		}

		public void Copy() {
			if (TriggerListGrid.SelectionSettings.SelectedRows.Count <= 0) {
				return;
			}

			// Copies the data objects of every selected row, in selection order, to the view
			// model's clipboard.
			TaskItem[] tasks = TriggerListGrid.SelectionSettings.SelectedRows.Select(row => (TaskItem) row.Data).ToArray();
			viewModel.IntoClipboard(tasks);
		}

		public void Paste() {
			// Paste is done by the view model's Copy method.
			viewModel.Copy();
		}

		public void Refresh() {
			viewModel.Refresh();
		}

		public void SetEnabled(bool enabled) {
			// Applies to every selected row; with nothing selected an empty array is passed.
			TaskItem[] tasks = TriggerListGrid.SelectionSettings.SelectedRows.Select(row => (TaskItem) row.Data).ToArray();
			viewModel.SetEnabled(tasks, enabled);
		}

		public void SetLogLevel(string logLevel) {
			TaskItem[] tasks = TriggerListGrid.SelectionSettings.SelectedRows.Select(row => (TaskItem)row.Data).ToArray();
			viewModel.SetLogLevel(tasks, logLevel);
		}

		public void Suspend() {
			TaskItem[] tasks = TriggerListGrid.SelectionSettings.SelectedRows.Select(row => (TaskItem)row.Data).ToArray();
			viewModel.Suspend(tasks);
		}
		#endregion

		private void OnIsPasteEnabledChanged(object sender, EventArgs e) {
			commands[CommandKey.Paste].IsEnabled = viewModel.IsPasteEnabled;
		}

		private void OnSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e) {
			SetSuspendCommandEnability();
			SetTaskPanelDisplay();
		}

		private void OnRowDeleting(object sender, CancellableRowEventArgs e) {
			TaskItem task = (TaskItem) e.Row.Data;

			// Cancels the grid's own removal so the row stays until the user confirms; the actual
			// delete goes through the view model.
			e.Cancel = true;

			// The grid calls this once per deleted row, and the dialog opens only after the last
			// selected row has been added.
			AddToDeleteList(task);
		}

		private void OnCellDoubleClicked(object sender, CellClickedEventArgs e) {
			Cell cell = e.Cell;
			// Header, filter and other non-data rows are ignored, so only a trigger row opens the
			// editor.
			if (cell.Row.RowType == RowType.DataRecord) {
				TaskItem task = (TaskItem) cell.Row.Data;
				EditTrigger(task);
			}
		}

		private void OnCellControlAttached(object sender, CellControlAttachedEventArgs e) {
			Cell cell = e.Cell;
			if (cell.Column.Key == ColumnLastExecutionResult) {
				if (cell.Value != null) {
					TaskItem task = (TaskItem) cell.Row.Data;
					int? exitStatus = task.ExitStatus;
					// Only a negative exit status gets the failure style. For example, -1 is
					// styled, 0 is not, and null compares false and stays unstyled.
					if (exitStatus < 0 && exitStatus != null) {
						cell.Style = (Style) Resources["FailureStyle"];
					}
				}
			}
		}

		private void OnDeleteConfDialogClosed(object sender, ConfirmDialogResult e) {
			if (e.Option == ConfirmDialogOption.Yes) {
				// Copied to an array because deleteList is cleared right after.
				TaskItem[] tasks = deleteList.ToArray();
				viewModel.Delete(tasks);
			} else {
				foreach (TaskItem task in deleteList) {
					// On any answer other than Yes the mark is removed, so the rows go back to
					// normal.
					task.IsDeleting = false;
				}
			}
			// Cleared in both branches, so the next delete starts from an empty list.
			deleteList.Clear();
		}

		private void AddToDeleteList(TaskItem task) {
			task.IsDeleting = true;
			deleteList.Add(task);
			// The dialog opens only when the count matches the selection. With three rows
			// selected, the third added task opens it; earlier additions only mark the rows.
			if (deleteList.Count == TriggerListGrid.SelectionSettings.SelectedRows.Count) {
				ShowDeleteConfDialog();
			}
		}

		private void ShowDeleteConfDialog() {
			ConfirmDialog dialog = new ConfirmDialog(MyTriggersStrings.DeleteConfDialogTitle, GetDeleteConfMessage());
			dialog.Closed += OnDeleteConfDialogClosed;
			dialog.Show(LayoutRoot);
		}

		private string GetDeleteConfMessage() {
			int count = deleteList.Count;
			// One task gives a message with its name. Otherwise the count is used, for example
			// "3".
			if (count == 1) {
				TaskItem task = deleteList[0];
				return string.Format(MyTriggersStrings.DeleteConfDialogMessageSingle, task.Name);
			}
			return string.Format(MyTriggersStrings.DeleteConfDialogMessageMultiple, count);
		}

		private void SetSuspendCommandEnability() {
			int selectedRowCount = TriggerListGrid.SelectionSettings.SelectedRows.Count;
			TaskItem task = null;
			// Suspend is enabled only when every selected task is a schedule or http trigger. With
			// none selected it is disabled; two schedule triggers plus one other type also disable
			// it.
			switch (selectedRowCount) {
				case 0:
					commands[CommandKey.Suspend].IsEnabled = false;
					break;
				case 1:
					task = (TaskItem) TriggerListGrid.SelectionSettings.SelectedRows[0].Data;
					commands[CommandKey.Suspend].IsEnabled = IsSuspendCommandEnabled(task);
					break;
				default:
					bool allEnabled = true;
					foreach (Row row in TriggerListGrid.SelectionSettings.SelectedRows) {
						task = (TaskItem) row.Data;
						if (!IsSuspendCommandEnabled(task)) {
							allEnabled = false;
							break;
						}
					}
					commands[CommandKey.Suspend].IsEnabled = allEnabled;
					break;
			}
		}

		private void SetTaskPanelDisplay() {
			int lastSelectedRowIndex = TriggerListGrid.SelectionSettings.SelectedRows.Count - 1;
			// The detail always shows the last selected row, or null when the selection is empty.
			TaskItem task = (lastSelectedRowIndex >= 0) ? (TaskItem) TriggerListGrid.SelectionSettings.SelectedRows[lastSelectedRowIndex].Data : null;
			TaskPanel.ShowDetail(task);

			NextExecutionInfoPanel panel = (NextExecutionInfoPanel) TaskPanel.AdditionalDescriptionControl;
			// The info panel is reset on each selection change before it may be filled again.
			panel.Initialize();

			if (task == null) {
				TaskPanel.AdditionalDescriptionArea.Visibility = Visibility.Collapsed;
				TaskPanel.FooterArea.Visibility = Visibility.Collapsed;
			} else if (task.ModuleName == "schedule_trigger" && !task.IsDeleting) {
				TaskPanel.AdditionalDescriptionArea.Visibility = Visibility.Visible;
				TaskPanel.FooterArea.Visibility = Visibility.Visible;
				panel.ShowInformation(task.Model);
				((ExecuteImmediatePanel) TaskPanel.FooterControl).SetTask(task.Model);
			} else {
				TaskPanel.AdditionalDescriptionArea.Visibility = Visibility.Collapsed;
				TaskPanel.FooterArea.Visibility = Visibility.Collapsed;
			}
        }
        
        private bool IsSuspendCommandEnabled(TaskItem task) {
            return ("schedule_trigger".Equals(task.ModuleName) || "http_trigger".Equals(task.ModuleName));
        }

		private void EditTrigger(TaskItem task) {
			// The configurator arrives through a callback, and the wizard opens when it does.
			// Passing the task id makes the wizard edit the existing task; CreateTrigger passes
			// null instead.
			viewModel.GetPropertyConfigurator(task, delegate(TriggerPropertyConfigurator configurator) {
				LaunchTriggerEditDialog(configurator, task.Model.ModuleName, task.SystemDescription, task.Model.Id, OnEditTriggerDialogClosed);
			});
		}

		private void LaunchTriggerEditDialog(TriggerPropertyConfigurator configurator, string moduleName, string moduleLabel, string taskId,
				EventHandler<WizardDialogEventArgs> closeHandler) {
			PropertyConfigWizardManager<WizardArgs> manager = new PropertyConfigWizardManager<WizardArgs>();
			// The manager calls this to build the dialog; the cast assumes the configurator it
			// gets back is the TriggerPropertyConfigurator passed to ShowWizard.
			manager.CreateHandler = delegate(Models.Wizard.WizardPropertyConfigurator c, WizardArgs a) {
				return CreateWizardDialog((TriggerPropertyConfigurator) c, a);
			};
			manager.ClosedHandler = closeHandler;
			// 545 and 525 become the dialog's width and height in CreateWizardDialog.
			WizardArgs args = new WizardArgs(moduleName, moduleLabel, taskId, 545, 525);
			manager.ShowWizard(configurator, args, LayoutRoot);
		}

		private void OnCreateTriggerDialogClosed(object sender, WizardDialogEventArgs e) {
			HandleWizardDialogClosed(sender, e, UpdateTaskCommand.Add);
		}

		private void OnEditTriggerDialogClosed(object sender, WizardDialogEventArgs e) {
			HandleWizardDialogClosed(sender, e, UpdateTaskCommand.Update);
		}

		private void HandleWizardDialogClosed(object sender, WizardDialogEventArgs e, UpdateTaskCommand command) {
			// Cancel and any other result end here, and nothing is saved.
			if (e.Result != WizardDialogResult.Finish) {
				return;
			}
			ShowEnableConfDialog(command, (TaskConfigPage) e.Page);
		}

		private void ShowEnableConfDialog(UpdateTaskCommand command, TaskConfigPage page) {
			ConfirmDialog dialog = new ConfirmDialog(
					MyTriggersStrings.EnableConfDialogTitle,
					MyTriggersStrings.EnableConfDialogSummary,
					MyTriggersStrings.EnableConfDialogMessage);
			dialog.Closed += delegate(object sender, ConfirmDialogResult e) {
				// The task is saved whatever the answer; any option other than Yes saves it
				// disabled.
				bool enabled = e.Option == ConfirmDialogOption.Yes;

				TaskConfigModel configModel = (TaskConfigModel) page.DataContext;
				TriggerPropertyConfigurator configurator = (TriggerPropertyConfigurator) page.Configurator;

				// Runs after the save completes. It starts the connection test with the same
				// properties and asks for a refresh straight away, without waiting for the test
				// result.
				viewModel.UpdateTask(command, configModel.ModuleName, configModel.TaskId, configurator.GetProperties(), enabled, delegate() {
					viewModel.ConnectTest(configModel.ModuleName, configurator.GetProperties(), delegate(PropertyConstraints.DialogResponse dialogResponse) {
						// A null response means no dialog is shown.
						if (dialogResponse == null) {
							return;
						}

						switch(dialogResponse.Type) {
						case PropertyConstraints.DialogResponse.DialogType.OK:
							MessageDialog dialogOk = new MessageDialog(dialogResponse.Title, dialogResponse.Message);
							dialogOk.Show(Studio.MainContentPanel);
							break;
						case PropertyConstraints.DialogResponse.DialogType.Warn:
							WarningDialog dialogWarn = new WarningDialog(dialogResponse.Title, dialogResponse.Message) {
								ButtonOption = WarningDialogButtonOption.OK
							};
							dialogWarn.Show(Studio.MainContentPanel);
							break;
						case PropertyConstraints.DialogResponse.DialogType.Error:
							// With no throwable, the error dialog gets an empty stack trace.
							PropertyConstraints.DialogResponse.ThrowableInfo throwable = dialogResponse.Throwable;
							ErrorDialog dialogError = new ErrorDialog(ErrorDialog.DefaultTitle,
								dialogResponse.Message,
								(throwable == null) ? "" : throwable.StackTrace);
							dialogError.ShowError(Studio.MainContentPanel);
							break;
						default:
							break;
						}
					});
					viewModel.Refresh();
				});
			};
			dialog.Show(LayoutRoot);
		}

		private WizardDialog CreateWizardDialog(TriggerPropertyConfigurator configurator, WizardArgs args) {
			WizardDialog dialog = PropertyConfigWizardHelper.CreateWizard(configurator,
					delegate(string groupKey) {
						// One page per property group key. The banner icon path is built from the
						// module name, for example "schedule_trigger" gives
						// /triggerManager/trigger/schedule_trigger/icon.
						return new TaskConfigPage(groupKey, configurator, args.ModuleName, args.TaskId) {
							BannerImageUri = string.Format("/triggerManager/trigger/{0}/icon", args.ModuleName)
						};
					});
			dialog.Header = args.ModuleLabel;
			dialog.Width = args.Width;
			dialog.Height = args.Height;

			return dialog;
		}

		private void CreateMenu() {
			// File menu
			FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Open]));
			FileMenu.Items.Add(new XamMenuSeparator());
			FileMenu.Items.Add(CreateNewMenu());
			FileMenu.Items.Add(new XamMenuSeparator());
			FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Delete]));
			FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.EnterEditMode]));
			FileMenu.Items.Add(new XamMenuSeparator());
			FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Close]));

			// Edit menu
			EditMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Copy]));
			EditMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Paste]));
			EditMenu.Items.Add(new XamMenuSeparator());
			EditMenu.Items.Add(new CommandMenuItem(commands[CommandKey.SelectAll]));

			// View menu
			ViewMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Refresh]));

			// Tools menu
			ToolsMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Enable]));
			ToolsMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Disable]));
			// Suspend is added only when the retry manager is available. It starts disabled until
			// a suitable selection enables it.
			if (TriggerRetryManager.Instance.IsAvailable) {
				ToolsMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Suspend]));
				commands[CommandKey.Suspend].IsEnabled = false;
			}
			ToolsMenu.Items.Add(new XamMenuSeparator());
			ToolsMenu.Items.Add(CreateXmlLogMenu());
		}

		/// <summary>
		/// Items for a right-click on a row; Suspend follows the same availability rule as the
		/// Tools menu.
		/// </summary>
		private IEnumerable<object> CreateInRowMenuItems() {
			IList<object> items = new List<object>();

			items.Add(new CommandMenuItem(commands[CommandKey.Open]));
			items.Add(new XamMenuSeparator());
			items.Add(new CommandMenuItem(commands[CommandKey.Copy]));
			items.Add(new XamMenuSeparator());
			items.Add(new CommandMenuItem(commands[CommandKey.Delete]));
			items.Add(new CommandMenuItem(commands[CommandKey.EnterEditMode]));
			items.Add(new XamMenuSeparator());
			items.Add(new CommandMenuItem(commands[CommandKey.Enable]));
			items.Add(new CommandMenuItem(commands[CommandKey.Disable]));
			if (TriggerRetryManager.Instance.IsAvailable) {
				items.Add(new CommandMenuItem(commands[CommandKey.Suspend]));
			}
			items.Add(new XamMenuSeparator());
			items.Add(CreateXmlLogMenu());

			return items;
		}

		/// <summary>
		/// Items for a right-click outside any row, where only list-wide actions make sense.
		/// </summary>
		private IEnumerable<object> CreateOutRowMenuItems() {
			IList<object> items = new List<object>();

			items.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
			items.Add(new XamMenuSeparator());
			items.Add(new CommandMenuItem(commands[CommandKey.Paste]));
			items.Add(new XamMenuSeparator());
			items.Add(CreateNewMenu());

			return items;
		}

		private XamMenuItem CreateNewMenu() {
			XamMenuItem menu = new XamMenuItem {
				Header = MyTriggersStrings.MenuCreateNewLabel
			};
			// Adds one item for each create-trigger command the dictionary provides.
			foreach (MenuCommand command in commands.CreateTriggerCommands) {
				menu.Items.Add(new CommandMenuItem(command));
			}
			return menu;
		}

		private XamMenuItem CreateXmlLogMenu() {
			XamMenuItem menu = new XamMenuItem {
				Header = MyTriggersStrings.MenuXmlLogLabel
			};
			// Log levels are added in this fixed order, with the Disabled option after the
			// separator.
			menu.Items.Add(new CommandMenuItem(commands[CommandKey.XmlLogNotice]));
			menu.Items.Add(new CommandMenuItem(commands[CommandKey.XmlLogInfo]));
			menu.Items.Add(new CommandMenuItem(commands[CommandKey.XmlLogFinfo]));
			menu.Items.Add(new CommandMenuItem(commands[CommandKey.XmlLogFinest]));
			menu.Items.Add(new CommandMenuItem(commands[CommandKey.XmlLogDebug]));
			menu.Items.Add(new XamMenuSeparator());
			menu.Items.Add(new CommandMenuItem(commands[CommandKey.XmlLogDisabled]));

			return menu;
		}
	}
}
