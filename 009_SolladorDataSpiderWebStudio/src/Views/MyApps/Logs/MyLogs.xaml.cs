/*
 * Presents execution logs filtered by saved search conditions, acting as the view over
 * MyLogsViewModel, which owns the condition and log lists. The constructor binds LayoutRoot to the
 * view model and routes one shared CommandDictionary into the menus, context menus and task panel,
 * so menu actions come back as IMyLogs calls. Picking a condition in either list view hands it to
 * the view model, which refilters the grid. Picking a log row shows its detail, reports it to the
 * view model and restyles the row as read. Condition deletes collect in deleteList until a
 * confirmation dialog settles them, and text logs are streamed into a file the user picks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Infragistics.Controls.Menus;
using Infragistics.Controls.Grids;

using Sollador.DataSpider.WebStudio.Models.ExecLog;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Logs;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.MyApps.Logs.Dialog;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Logs
{
    public partial class MyLogs : UserControl, IMyLogs
    {
        /// <summary>
        /// Keys compared with cell.Column.Key. These two columns get designer or status styles;
        /// every other column gets only the read or unread style.
        /// </summary>
        private const string ColumnService = "Service";
        private const string ColumnExitStatus = "ExitStatus";

        private readonly MyLogsViewModel viewModel;
        private readonly CommandDictionary commands;

        /// <summary>
        /// Holds the conditions queued between DeleteCondition and the confirmation dialog closing.
        /// OnDeleteConfDialogClosed empties it whatever the answer.
        /// </summary>
        private readonly List<SearchConditionItem> deleteList = new List<SearchConditionItem>();

        public MyLogs()
        {
            // InitializeComponent has to run first, because the lines below use the named elements
            // it creates.
            InitializeComponent();
            viewModel = new MyLogsViewModel();

            // The command dictionary is built before any menu, since every menu and context-menu
            // builder looks its entries up here.
            commands = new CommandDictionary(this);
            NewConditionButton.Command = commands[CommandKey.CreateCondition];
            TaskPanel.Initialize(MyLogsStrings.Title, commands);
            TaskPanel.HelpPath = Util.HelpUtil.MyLogsPath;

            TaskPanel.DetailPane.Visibility = Visibility.Collapsed;

            LayoutRoot.DataContext = viewModel;

            CreateMenu();
            SetConditionPanelContextMenu();
            SetDefaultConditionListViewContextMenu();
            SetCustomConditionListViewContextMenu();
            XamGridUtil.AddMouseButtonRowSelectionHandler(LogListGrid);
            // The first list is passed as the grid's in-row menu items (download) and the second
            // as its out-of-row items (refresh).
            XamGridUtil.SetContextMenu(LogListGrid, CreateInRowMenuItems(), CreateOutRowMenuItems());
        }

        #region IMyLogs Members

        public void CreateCondition()
        {
            // The dialog reports back asynchronously: the new condition is applied in
            // OnCreateSearchConditionDialogClosed, and only if the result is OK.
            SearchConditionConfigDialog dialog = new SearchConditionConfigDialog(viewModel.ConditionList.Names);
            dialog.Closed += new EventHandler<SearchConditionConfigDialogClosedEventArgs>(OnCreateSearchConditionDialogClosed);
            dialog.Show(LayoutRoot);
        }

        public void EditCondition()
        {
            // With no custom condition selected nothing happens. With several selected, only the
            // last one is edited.
            if (CustomConditionListView.SelectedConditions.Length > 0)
            {
                SearchConditionItem lastItem = CustomConditionListView.SelectedConditions.LastOf();

                // The closed handler passes e.InitialName to the view model, so the stored
                // condition is found even if the user renamed it in the dialog.
                SearchConditionConfigDialog dialog = new SearchConditionConfigDialog(lastItem.Condition, viewModel.ConditionList.Names);
                dialog.Closed += new EventHandler<SearchConditionConfigDialogClosedEventArgs>(OnEditSearchConditionDialogClosed);
                dialog.Show(LayoutRoot);
            }
        }

        public void DeleteCondition()
        {
            // Every selected condition is queued, and AddToDeleteList opens the confirmation only
            // when the queue size equals the selection size, so one dialog covers the whole
            // selection. For example, with 3 selected the dialog opens on the third add.
            foreach (SearchConditionItem condition in CustomConditionListView.SelectedConditions)
            {
                AddToDeleteList(condition);
            }
        }

        public void ShowExecutionTrace()
        {
            MessageBox.Show("Not implemented yet...");
        }

        public void DownloadTextLog()
        {
            // Only the last selected row is downloaded. A log with Size 0 has nothing to fetch, so
            // a message dialog is shown instead of the save dialog.
            if (LogListGrid.SelectionSettings.SelectedRows.Count > 0)
            {
                Row selectedRow = LogListGrid.SelectionSettings.SelectedRows[LogListGrid.SelectionSettings.SelectedRows.Count - 1];
                ExecutionLogItem log = selectedRow.Data as ExecutionLogItem;

                if (log.Size == 0)
                {
                    ShowLogNotAvailableDialog();
                }
                else
                {
                    DoDownloadTextLog(log);
                }
            }
        }

        public void Close()
        {
            Studio.Instance.CloseContentTab(this);
        }

        public void Refresh()
        {
            viewModel.Refresh();
        }

        #endregion

        void OnLogListGridSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            // Only the first newly selected row drives the detail pane, read tracking and
            // restyling. An empty new selection just clears the detail.
            if (e.NewSelectedItems.Count > 0)
            {
                Row selectedRow = e.NewSelectedItems[0];
                ExecutionLogItem selectedLog = selectedRow.Data as ExecutionLogItem;
                
                TaskPanel.ShowDetail(selectedLog);
                // The view model records the log as read for a custom condition, and
                // ApplyReadStyles then replaces the unread styles on that row.
                viewModel.SelectedLogChanged(selectedLog);
                ApplyReadStyles(selectedRow);
            }
            else
            {
                TaskPanel.ShowDetail(null);
            }
        }

        void OnDefaultConditionListViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reacts only to additions. Clearing the custom list's ActiveItem keeps the two lists
            // from both showing an active condition.
            if (e.AddedItems.Count > 0)
            {
                CustomConditionListView.ActiveItem = null;

                SearchConditionItem lastItem = DefaultConditionListView.SelectedConditions.LastOf();
                viewModel.SelectedConditionChanged(lastItem);
            }
        }

        void OnCustomConditionListViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Refiltering is skipped when the last selected custom item is already the view
            // model's selected condition.
            if (CustomConditionListView.SelectedConditions.Length > 0
                && CustomConditionListView.SelectedConditions.LastOf() != viewModel.SelectedCondition)
            {
                DefaultConditionListView.ActiveItem = null;

                SearchConditionItem lastItem = CustomConditionListView.SelectedConditions.LastOf();
                viewModel.SelectedConditionChanged(lastItem);
            }
        }

        void OnCustomConditionListViewItemDoubleClicked(object sender, ConditionItemEventArgs e)
        {
            EditCondition();
        }

        void OnLogListGridCellControlAttached(object sender, CellControlAttachedEventArgs e)
        {
            // Runs each time the grid attaches a cell control, so styles are worked out again from
            // the row data whenever a cell is shown.
            ApplyStyles(e.Cell);
        }

        void OnCreateSearchConditionDialogClosed(object sender, SearchConditionConfigDialogClosedEventArgs e)
        {
            if (e.Result == SearchConditionConfigDialogResult.OK)
            {
                viewModel.AddSearchCondition(e.Condition);
            }
        }

        void OnEditSearchConditionDialogClosed(object sender, SearchConditionConfigDialogClosedEventArgs e)
        {
            if (e.Result == SearchConditionConfigDialogResult.OK)
            {
                viewModel.UpdateSearchCondition(e.InitialName, e.Condition);
            }
        }

        void OnDeleteConfDialogClosed(object sender, ConfirmDialogResult e)
        {
            if (e.Option == ConfirmDialogOption.Yes)
            {
                // Conditions are removed only on Yes. The queue is copied to an array before the
                // selection is cleared.
                viewModel.RemoveSearchConditions(deleteList.ToArray());
                CustomConditionListView.SelectedItems.Clear();
            }

            // The queue is cleared on any answer, so the next delete starts from empty.
            deleteList.Clear();
        }

        /// <summary>
        /// These accessors read keyed styles from this control's Resources on every access.
        /// ApplyStyles uses the Unread variants, and ApplyReadStyles uses only the read ones.
        /// </summary>
        private Style ReadStyle
        {
            get { return (Style)Resources["ReadStyle"]; }
        }

        private Style UnreadStyle
        {
            get { return (Style)Resources["UnreadStyle"]; }
        }

        private Style UnreadRunByDesignerStyle
        {
            get { return (Style)Resources["UnreadRunByDesignerStyle"]; }
        }

        private Style RunByDesignerStyle
        {
            get { return (Style)Resources["RunByDesignerStyle"]; }
        }

        private Style UnreadRunningStyle
        {
            get { return (Style)Resources["UnreadRunningStyle"]; }
        }

        private Style RunningStyle
        {
            get { return (Style)Resources["RunningStyle"]; }
        }

        private Style UnreadFailedStyle
        {
            get { return (Style)Resources["UnreadFailedStyle"]; }
        }

        private Style FailedStyle
        {
            get { return (Style)Resources["FailedStyle"]; }
        }

        private void AddToDeleteList(SearchConditionItem condition)
        {
            deleteList.Add(condition);

            // Fewer queued items than selected ones means more calls are still expected, so no
            // dialog opens yet.
            if (deleteList.Count == CustomConditionListView.SelectedConditions.Length)
            {
                ShowDeleteConfDialog();
            }
        }

        private void ShowDeleteConfDialog()
        {
            ConfirmDialog dialog = new ConfirmDialog(MyLogsStrings.DeleteConfDialogTitle, GetDeleteConfMessage());
            dialog.Closed += new ConfirmDialogClosedEventHandler(OnDeleteConfDialogClosed);
            dialog.Show(LayoutRoot);
        }

        private string GetDeleteConfMessage()
        {
            // One queued item is named in the message. Any other count uses the count message
            // instead.
            int count = deleteList.Count;
            if (count == 1)
            {
                SearchConditionItem item = deleteList[0];
                return string.Format(MyLogsStrings.DeleteConfDialogMessageSingle, item.Name);
            }
            else
            {
                return string.Format(MyLogsStrings.DeleteConfDialogMessageMultiple, count);
            }
        }

        /// <summary>
        /// Applies the read styles to a row. Service gets RunByDesignerStyle for designer runs,
        /// otherwise ReadStyle. ExitStatus gets RunningStyle, FailedStyle for Failed or
        /// Interrupted, and ReadStyle otherwise (for example Succeeded). All other cells get
        /// ReadStyle.
        /// </summary>
        private void ApplyReadStyles(Row row)
        {
            ExecutionLogItem item = (ExecutionLogItem)row.Data;

            foreach (Cell cell in row.Cells)
            {
                switch (cell.Column.Key)
                {
                    case ColumnService:
                        cell.Style = item.IsRunByDesigner ? RunByDesignerStyle : ReadStyle;
                        break;

                    case ColumnExitStatus:
                        cell.Style = item.Status == ExecutionStatus.Running ? RunningStyle
                            : (item.Status == ExecutionStatus.Failed || item.Status == ExecutionStatus.Interrupted ? FailedStyle : ReadStyle);
                        break;

                    default:
                        cell.Style = ReadStyle;
                        break;
                }
            }
        }

        /// <summary>
        /// Unread logs set the whole row's CellStyle to UnreadStyle; the add-new row has no log and
        /// is skipped. Service and ExitStatus cells that hold a value may then get an override in
        /// the matching unread or read flavor.
        /// </summary>
        private void ApplyStyles(Cell cell)
        {
            bool isUnread = false;
            if (cell.Row.RowType != RowType.AddNewRow)
            {
                ExecutionLogItem log = (ExecutionLogItem)cell.Row.Data;
                if (log != null && log.IsUnread)
                {
                    cell.Row.CellStyle = UnreadStyle;
                    isUnread = true;
                }
            }

            if (cell.Column.Key == ColumnService && cell.Value != null)
            {
                // An unread designer run gets UnreadRunByDesignerStyle and a read one gets
                // RunByDesignerStyle. Other runs keep the row style.
                if (((ExecutionLogItem)cell.Row.Data).IsRunByDesigner)
                {
                    cell.Style = isUnread ? UnreadRunByDesignerStyle : RunByDesignerStyle;
                }
            }

            if (cell.Column.Key == ColumnExitStatus && cell.Value != null)
            {
                ExecutionStatus status = ((ExecutionLogItem)cell.Row.Data).Status;

                switch (status)
                {
                    // Succeeded keeps the row style. Any status not listed here raises
                    // ArgumentException.
                    case ExecutionStatus.Succeeded:
                        break;

                    case ExecutionStatus.Running:
                        cell.Style = isUnread ? UnreadRunningStyle : RunningStyle;
                        break;

                    case ExecutionStatus.Failed:
                    case ExecutionStatus.Interrupted:
                        cell.Style = isUnread ? UnreadFailedStyle : FailedStyle;
                        break;

                    default:
                        throw new ArgumentException(string.Format("Unknown ExecutionStatus: {0}", status));
                }
            }
        }

        private void ShowLogNotAvailableDialog()
        {
            MessageDialog dialog = new MessageDialog(MyLogsStrings.LogNotAvailableDialogTitle, MyLogsStrings.LogNotAvailableDialogMessage);
            dialog.Show(LayoutRoot);
        }

        private void CreateMenu()
        {
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.CreateCondition]));
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.EditCondition]));
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.DeleteCondition]));
            FileMenu.Items.Add(new XamMenuSeparator());
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.DownloadTextLog]));
            FileMenu.Items.Add(new XamMenuSeparator());
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Close]));

            ViewMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
        }

        /// <summary>
        /// The whole condition panel gets a context menu through a ContextMenuService manager. The
        /// two list views get per-item menus instead: default conditions offer only create, custom
        /// ones offer edit and delete.
        /// </summary>
        private void SetConditionPanelContextMenu()
        {
            XamContextMenu menu = new XamContextMenu();
            menu.Items.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
            menu.Items.Add(new XamMenuSeparator());
            menu.Items.Add(new CommandMenuItem(commands[CommandKey.CreateCondition]));

            ContextMenuManager cmm = new ContextMenuManager();
            cmm.ContextMenu = menu;

            ContextMenuService.SetManager(ConditionPanel, cmm);
        }

        private void SetDefaultConditionListViewContextMenu()
        {
            XamContextMenu menu = new XamContextMenu();
            menu.Items.Add(new CommandMenuItem(commands[CommandKey.CreateCondition]));

            DefaultConditionListView.ItemContextMenu = menu;
        }

        private void SetCustomConditionListViewContextMenu()
        {
            XamContextMenu menu = new XamContextMenu();
            menu.Items.Add(new CommandMenuItem(commands[CommandKey.EditCondition]));
            menu.Items.Add(new CommandMenuItem(commands[CommandKey.DeleteCondition]));

            CustomConditionListView.ItemContextMenu = menu;
        }

        private IEnumerable<object> CreateInRowMenuItems()
        {
            IList<object> list = new List<object>();
            list.Add(new CommandMenuItem(commands[CommandKey.DownloadTextLog]));

            return list;
        }

        private IEnumerable<object> CreateOutRowMenuItems()
        {
            IList<object> list = new List<object>();
            list.Add(new CommandMenuItem(commands[CommandKey.Refresh]));

            return list;
        }

        private static void DoDownloadTextLog(ExecutionLogItem log)
        {
            // Request arguments are built from the log's start time, exec id, service and script.
            XmlLogArgs logArgs = XmlLogArgs.CreateArgs()
                .Date(log.Start.Value)
                .ExecID(log.ExecID)
                .Service(log.Service)
                .Script(log.Script)
                .Args;

            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = Filters.ToFilterString(Filter.AllFiles);

            // ShowDialog returns null or false unless the user confirms a file, so the log is
            // fetched only after a file is chosen.
            bool? dialogResult = saveDialog.ShowDialog();
            if (dialogResult != null && dialogResult == true)
            {
                // GetTextLog hands the log stream to the first delegate and any error to the
                // second, which rethrows it as WebStudioException.
                ExecLogManager.Instance.GetTextLog(logArgs
                    , delegate(System.IO.Stream logStream)
                    {
                        try
                        {
                            // Copies in 2048-byte chunks until Read returns 0. For example, a
                            // 5000-byte log is written as 2048, 2048 and 904 bytes. The finally
                            // block disposes the incoming stream even if writing fails.
                            using (System.IO.Stream saveStream = saveDialog.OpenFile())
                            {
                                int numBytesToRead = 0;
                                Byte[] buffer = new Byte[2048];

                                while ((numBytesToRead = logStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    saveStream.Write(buffer, 0, numBytesToRead);
                                }
                            }
                        }
                        finally
                        {
                            if (logStream != null) logStream.Dispose();
                        }
                    }
                    , delegate(Exception e)
                    {
                        throw new WebStudioException(e.Message, e);
                    });
            }
        }

    }
}
