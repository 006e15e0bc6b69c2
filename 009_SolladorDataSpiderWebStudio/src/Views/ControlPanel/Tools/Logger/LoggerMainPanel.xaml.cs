/*
 * Code-behind for the logger list screen. It builds four menu commands (create, delete, show
 * property and refresh) and attaches them to the File and View menus, the New button and the
 * grid's context menus. Create opens a two-page wizard (type selection, then configuration). Edit
 * opens the configuration page alone for the last selected row. Either wizard refreshes the view
 * model once the logger is saved. Deletion collects the selected LoggerModels in deleteList, asks
 * for confirmation once all are collected, removes them through the view model and clears the list
 * whatever the answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Logging;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Logger;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Logger
{
	/// <summary>
	/// Logger メイン画面
	/// </summary>
	public partial class LoggerMainPanel
	{
		private readonly IDictionary<CommandKey, MenuCommand> commands = new Dictionary<CommandKey, MenuCommand>();

		private readonly List<LoggerModel> deleteList = new List<LoggerModel>();


		public LoggerMainPanel ()
		{
			InitializeComponent();
			// Must run before the next three lines, which index the commands dictionary and would
			// throw on a missing key.
			CreateCommands();
			NewButton.Command = commands[CommandKey.Create];
			CreateMenu();
			XamGridUtil.AddMouseButtonRowSelectionHandler(LoggerListGrid);
			XamGridUtil.SetContextMenu(LoggerListGrid, CreateInRowMenuItems(), CreateOutRowMenuItems());
		}

		/// <summary>
		/// ViewModelへのアクセサ
		/// </summary>
		public LoggerMainViewModel ViewModel
		{
			get { return ControlUtil.CastDataContext<LoggerMainViewModel>(this); }
		}

		/// <summary>
		/// ロガー作成ダイアログを表示する
		/// </summary>
		public void ShowCreateLoggerWizard()
		{
			StudioContext context = StudioUtil.GetStudioContext(this);
			WizardDialog wizardDialog = new WizardDialog(LoggerStrings.WizardHeader) { Height = 510, Width = 500 };
			LoggerTypeSelectionViewModel typeSelectionViewModel = new LoggerTypeSelectionViewModel(wizardDialog.ButtonModel);
			LoggerConfigViewModel configViewModel = new LoggerConfigViewModel(context, wizardDialog.ButtonModel, ViewModel.LoggerNames);
			configViewModel.LoggerSaved +=
				delegate
					{
						ViewModel.Refresh();
					};
			LoggerTypeSelectionPage page1 = new LoggerTypeSelectionPage(typeSelectionViewModel);
			// Copies the chosen type into the config view model on Next, so the configuration page
			// works with the type picked on the first page.
			page1.NextClicked += delegate
				{
					configViewModel.Type = typeSelectionViewModel.Selection.Type;
				};
			wizardDialog.Append(page1);
			wizardDialog.Append(new LoggerConfigPage(configViewModel));
			wizardDialog.Show(LayoutRoot);
		}

		/// <summary>
		/// ロガー編集ダイアログを表示する
		/// </summary>
		public void ShowEditLoggerWizard()
		{
			// Does nothing when no row is selected. With several rows selected, only the last one
			// is edited.
			if (LoggerListGrid.SelectionSettings.SelectedRows.Count > 0)
			{
				StudioContext context = StudioUtil.GetStudioContext(this);
				WizardDialog wizardDialog = new WizardDialog(LoggerStrings.WizardHeader) { Height = 510, Width = 500 };
				Row selectedRow = LoggerListGrid.SelectionSettings.SelectedRows[LoggerListGrid.SelectionSettings.SelectedRows.Count - 1];
				LoggerConfigViewModel configViewModel = new LoggerConfigViewModel(context, (LoggerModel)selectedRow.Data, wizardDialog.ButtonModel, ViewModel.LoggerNames);
				configViewModel.LoggerSaved += delegate
					                               {
						                               ViewModel.Refresh();
					                               };
				wizardDialog.Append(new LoggerConfigPage(configViewModel));
				wizardDialog.Show(LayoutRoot);
			}
		}

		/// <summary>
		/// 削除処理
		/// </summary>
		public void Delete()
		{
			// Each selected row passes through AddToDeleteList, which opens the confirmation once
			// the list holds as many loggers as there are selected rows.
			foreach (Row row in LoggerListGrid.SelectionSettings.SelectedRows)
			{
				LoggerModel logger = (LoggerModel)row.Data;
				AddToDeleteList(logger);
			}
		}

		/// <summary>
		/// リロード
		/// </summary>
		public void Refresh()
		{
			ViewModel.Refresh();
		}

		private void OnLoggerListGridCellDoubleClicked (object sender, CellClickedEventArgs e)
		{
			// Selection is reset to the clicked row, so ShowEditLoggerWizard, which takes the last
			// selected row, opens exactly that one.
			LoggerListGrid.SelectionSettings.SelectedRows.Clear();
			LoggerListGrid.SelectionSettings.SelectedRows.Add(e.Cell.Row);
			ShowEditLoggerWizard();
		}

		private void OnLoggerListGridRowDeleting (object sender, CancellableRowEventArgs e)
		{
			// The grid's own removal is cancelled, so deletion goes through the confirmation
			// dialog. Each call adds one logger; with 3 rows selected, the dialog opens on the
			// call that adds the third.
			e.Cancel = true;
			LoggerModel logger = (LoggerModel)e.Row.Data;
			AddToDeleteList(logger);
		}

		private void OnDeleteConfDialogClosed (object sender, ConfirmDialogResult e)
		{
			if (e.Option == ConfirmDialogOption.Yes)
			{
				// Remove returns only the loggers it removed, which are the editable ones. If that
				// is fewer than were requested, for example 1 of 3, a notice is shown.
				LoggerModel[] notDeleted = ViewModel.Remove(deleteList.ToArray());
				if (notDeleted.Length != deleteList.Count)
				{
					ShowUndeletedMessageDialog(notDeleted);
				}
			}
			// Cleared whatever the answer, so the next delete starts from an empty list and the
			// count check in AddToDeleteList stays aligned with the selection.
			deleteList.Clear();
		}

		private void AddToDeleteList (LoggerModel logger)
		{
			deleteList.Add(logger);
			// Equality with the selected row count is the trigger, so the dialog opens once per
			// batch rather than once per logger.
			if (deleteList.Count == LoggerListGrid.SelectionSettings.SelectedRows.Count)
			{
				ShowDeleteConfDialog();
			}
		}

		private void ShowDeleteConfDialog ()
		{
			ConfirmDialog dialog = new ConfirmDialog(LoggerStrings.DeleteConfirmDialogHeader, GetDeleteConfMessage());
			dialog.Closed += OnDeleteConfDialogClosed;
			dialog.Show(LayoutRoot);
		}

		private string GetDeleteConfMessage ()
		{
			int lcount = deleteList.Count;
			// A single logger is named in the message. Any other count, for example 3, is shown as
			// a number in the plural message.
			if (lcount == 1)
			{
				LoggerModel logger = deleteList[0];
				return string.Format(LoggerStrings.DeleteConfirmDialogMessage, logger.Name);
			}
			return string.Format(LoggerStrings.DeleteConfirmDialogMessagePlural, lcount);
		}

		private void ShowUndeletedMessageDialog (LoggerModel[] deletedLoggers)
		{
			List<LoggerModel> undeleted = new List<LoggerModel>(deletedLoggers);

			List<LoggerModel> notDeleted = new List<LoggerModel>();
			foreach (LoggerModel logger in deleteList)
			{
				if (!undeleted.Contains(logger))
				{
					notDeleted.Add(logger);
				}
			}

			// The dialog shows fixed resource strings only.
			MessageDialog dialog = new MessageDialog(LoggerStrings.UndeletedDialogHeader, LoggerStrings.UndeletedDialogSummary, LoggerStrings.UndeletedDialogMessage);
			dialog.Show(LayoutRoot);
		}

		private void CreateCommands ()
		{
			MenuCommand command = new MenuCommand
				                      {
					                      Label = LoggerStrings.Create
				                      };
			command.ExecuteInvoked +=  delegate
				                           {
					                           ShowCreateLoggerWizard();
				                           };
			// Each command is stored under its key, and the menus and buttons built later share
			// these same instances.
			commands[CommandKey.Create] = command;

			command = new MenuCommand
				          {
					          Label = LoggerStrings.Delete
				          };
			command.ExecuteInvoked +=  delegate
				                           {
					                           Delete();
				                           };
			commands[CommandKey.Delete] = command;

			command = new MenuCommand
				          {
					          Label = LoggerStrings.ShowProperty
				          };
			command.ExecuteInvoked +=  delegate
				                           {
					                           ShowEditLoggerWizard();
				                           };
			commands[CommandKey.ShowProperty] = command;

			command = new MenuCommand
				          {
					          Label = LoggerStrings.Refresh
				          };
			command.ExecuteInvoked +=  delegate
				                           {
					                           Refresh();
				                           };
			commands[CommandKey.Refresh] = command;
		}

		private void CreateMenu ()
		{
			FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Create]));
			FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Delete]));
			FileMenu.Items.Add(new XamMenuSeparator());
			FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.ShowProperty]));

			ViewMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
		}

		/// <summary>
		/// Menu for a grid row: refresh, create, delete and show property, grouped by separators.
		/// </summary>
		private IEnumerable<object> CreateInRowMenuItems ()
		{
			IList<object> menuItems = new List<object>();
			menuItems.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
			menuItems.Add(new XamMenuSeparator());
			menuItems.Add(new CommandMenuItem(commands[CommandKey.Create]));
			menuItems.Add(new CommandMenuItem(commands[CommandKey.Delete]));
			menuItems.Add(new XamMenuSeparator());
			menuItems.Add(new CommandMenuItem(commands[CommandKey.ShowProperty]));
			return menuItems;
		}

		/// <summary>
		/// A shorter menu without delete and show property, the two commands that act on selected
		/// rows.
		/// </summary>
		private IEnumerable<object> CreateOutRowMenuItems ()
		{
			IList<object> menuItems = new List<object>();
			menuItems.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
			menuItems.Add(new XamMenuSeparator());
			menuItems.Add(new CommandMenuItem(commands[CommandKey.Create]));
			return menuItems;
		}
	}
}
