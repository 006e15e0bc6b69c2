/*
 * Backs the trigger retry pane: it fills the pane's menus with commands bound to itself and loads
 * saved trigger runs from TriggerRetryManager into Records. It also runs, deletes and read-marks
 * the runs selected in the view's grid. Each manager call takes a callback, and follow-up work
 * happens only there. After a run, a delete or a filter change, the list is reloaded through
 * Reload, which keeps the current read filter. Read marks are applied in place through MarkUnread,
 * with no reload. Row selection is always taken from the grid, whose rows carry the
 * TriggerRetryRecordModel objects held in Records.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Sollador.DataSpider.WebStudio.Models.TriggerRetry;
using Sollador.DataSpider.WebStudio.Resources.TriggerRetry;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.TriggerRetry.Dialog;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Views.TriggerRetry.Models
{
    /// <summary>
    /// Drives the trigger retry pane: the saved trigger runs from the server, its menus, and the
    /// run, delete and read-mark actions on the selected runs.
    /// </summary>
    public class TriggerRetryPaneModel : ITriggerRetryPane
    {
        /// <summary>
        /// The pane whose grid, menus, title and layout root this model reads and writes.
        /// </summary>
        private readonly TriggerRetryPane view;
        /// <summary>
        /// Emptied and refilled on each reload, so models from an earlier load are not kept.
        /// </summary>
        private readonly ObservableCollection<TriggerRetryRecordModel> records = new ObservableCollection<TriggerRetryRecordModel>();
        /// <summary>
        /// Gathers runs across AddToDeleteList calls until it matches the selection; emptied
        /// whenever the confirmation closes, whichever answer was given.
        /// </summary>
        private readonly List<TriggerRetryRecordModel> deleteList = new List<TriggerRetryRecordModel>();
        /// <summary>
        /// READ or UNREAD while the list is filtered by that flag; null shows every run.
        /// </summary>
        private string unreadFilter;

        public TriggerRetryPaneModel(TriggerRetryPane view)
        {
            this.view = view;
            view.TitleTextBlock.Text = TriggerRetryStrings.TriggerRetryLabel;
            // Menus are filled before the first load; Refresh starts with no read filter.
            CreateMenus();
            Refresh();
        }

        public ObservableCollection<TriggerRetryRecordModel> Records
        {
            get { return records; }
        }

        public void Execute()
        {
            TriggerRetryRecordModel[] selected = GetSelectedRecords();
            if (selected.Length == 0)
            {
                return;
            }
            // The message shows how many runs will be started.
            var dialog = new ConfirmDialog(TriggerRetryStrings.ExecuteTaskDialogTitle, string.Format(TriggerRetryStrings.ExecuteTaskDialogMessage, selected.Length));
            dialog.Closed += (s, e) =>
            {
                if (e.Option == ConfirmDialogOption.Yes)
                {
                    // Counts the outstanding callbacks so the list reloads once, after the last
                    // run answers; with 3 runs the callbacks bring it to 2, 1, 0 and only the
                    // third reloads.
                    int remaining = selected.Length;
                    foreach (TriggerRetryRecordModel record in selected)
                    {
                        TriggerRetryManager.Instance.Execute(record.Id, () =>
                        {
                            if (--remaining == 0)
                            {
                                Reload();
                            }
                        });
                    }
                }
            };
            dialog.Show(view.LayoutRoot);
        }

        public void Delete()
        {
            // Each selected row goes through AddToDeleteList; the dialog opens on the last one.
            foreach (TriggerRetryRecordModel record in GetSelectedRecords())
            {
                AddToDeleteList(record);
            }
        }

        /// <summary>
        /// Collects the runs of one delete, one call per selected row; the confirmation opens once
        /// all selected rows are in.
        /// </summary>
        public void AddToDeleteList(TriggerRetryRecordModel record)
        {
            deleteList.Add(record);
            // Opens the dialog once the list reaches the grid's selected-row count: with 2 rows
            // selected, the first call leaves the count at 1 and nothing opens, and the second
            // reaches 2 and opens the dialog with the plural message.
            if (deleteList.Count == view.FileListGrid.SelectionSettings.SelectedRows.Count)
            {
                // A single run is named by its trigger name; several are given as a count.
                string message = deleteList.Count == 1
                    ? string.Format(TriggerRetryStrings.DeleteTaskDialogMessage, deleteList[0].TriggerName)
                    : string.Format(TriggerRetryStrings.DeleteTasksDialogMessage, deleteList.Count);
                var dialog = new ConfirmDialog(TriggerRetryStrings.DeleteTaskDialogTitle, message);
                // The handler also empties the list, so the next delete starts from nothing.
                dialog.Closed += OnDeleteConfirmDialogClosed;
                dialog.Show(view.LayoutRoot);
            }
        }

        public void Close()
        {
            Studio.Instance.CloseContentTab(view);
        }

        public void SelectAll()
        {
            foreach (Row row in view.FileListGrid.Rows)
            {
                // Only rows not yet selected are added, so no row enters the selection twice.
                if (!view.FileListGrid.SelectionSettings.SelectedRows.Contains(row))
                {
                    view.FileListGrid.SelectionSettings.SelectedRows.Add(row);
                }
            }
        }

        public void SetUnread(string unread)
        {
            TriggerRetryRecordModel[] selected = GetSelectedRecords();
            if (selected.Length == 0)
            {
                return;
            }
            // The flag is changed locally only in the callback and only on the rows selected at
            // call time; nothing is reloaded, so under a read filter a re-marked row stays listed
            // until the next reload.
            TriggerRetryManager.Instance.ChangeUnread(selected.Select(r => r.Id).ToArray(), unread, () => MarkUnread(selected, unread));
        }

        /// <summary>
        /// No ids are sent, so the server marks every run.
        /// </summary>
        public void SetUnreadAll(string unread)
        {
            // A snapshot taken before the call, so the callback marks exactly the models shown at
            // that moment.
            TriggerRetryRecordModel[] all = records.ToArray();
            TriggerRetryManager.Instance.ChangeUnread(null, unread, () => MarkUnread(all, unread));
        }

        public void CopyExecId()
        {
            TriggerRetryRecordModel[] selected = GetSelectedRecords();
            if (selected.Length > 0)
            {
                // Uses the last entry of the grid's selected-row collection; with no selection
                // nothing is copied.
                Clipboard.SetText(selected[selected.Length - 1].ExecutionId);
            }
        }

        public void ShowInputData()
        {
            TriggerRetryRecordModel[] selected = GetSelectedRecords();
            if (selected.Length > 0)
            {
                var dialog = new InputDataDialog { Header = TriggerRetryStrings.ViewingInputDataHeader };
                // As with the copy, only the last selected row's input data is shown.
                dialog.DataContext = new InputDataDialogModel(selected[selected.Length - 1]);
                dialog.Show(view.LayoutRoot);
            }
        }

        /// <summary>
        /// Shows every run again, whatever filter was on.
        /// </summary>
        public void Refresh()
        {
            unreadFilter = null;
            Reload();
        }

        public void FilterReadOnly()
        {
            // The filter stays in force for later reloads, after runs and deletes too, until
            // Refresh clears it.
            unreadFilter = TriggerRetryRecord.READ;
            Reload();
        }

        public void FilterUnreadOnly()
        {
            unreadFilter = TriggerRetryRecord.UNREAD;
            Reload();
        }

        private void Reload()
        {
            if (unreadFilter == null)
            {
                // With no filter every run is fetched; otherwise only those whose read flag equals
                // the filter.
                TriggerRetryManager.Instance.GetRecord(SetRecords);
            }
            else
            {
                TriggerRetryManager.Instance.GetRecordByUnread(unreadFilter, SetRecords);
            }
        }

        private void SetRecords(TriggerRetryRecord[] retryRecords)
        {
            records.Clear();
            foreach (TriggerRetryRecord record in retryRecords)
            {
                // Each server record is wrapped in a new model; the styles are set only once all
                // rows are in the list.
                records.Add(new TriggerRetryRecordModel(record));
            }
            foreach (TriggerRetryRecordModel record in records)
            {
                view.InitStyle(record);
            }
        }

        private void MarkUnread(IEnumerable<TriggerRetryRecordModel> marked, string unread)
        {
            foreach (TriggerRetryRecordModel record in marked)
            {
                // The setter writes through to the underlying TriggerRetryRecord, and InitStyle
                // then restyles the row to match.
                record.Unread = unread;
                view.InitStyle(record);
            }
        }

        private void OnDeleteConfirmDialogClosed(object sender, ConfirmDialogResult e)
        {
            if (e.Option == ConfirmDialogOption.Yes)
            {
                // Only a Yes deletes, sending the collected ids and reloading in the callback.
                TriggerRetryManager.Instance.RemoveRecord(deleteList.Select(r => r.Id).ToArray(), Reload);
            }
            deleteList.Clear();
        }

        private TriggerRetryRecordModel[] GetSelectedRecords()
        {
            // The cast needs every grid row's data to be a TriggerRetryRecordModel, as the Records
            // collection supplies; any other row data throws InvalidCastException.
            return view.FileListGrid.SelectionSettings.SelectedRows.Select(row => (TriggerRetryRecordModel)row.Data).ToArray();
        }

        private void CreateMenus()
        {
            // Every command is given this model and acts through its public methods; items appear
            // in the order added.
            view.FileMenu.Items.Add(new CommandMenuItem(new Commands.ExecuteCommand(this)));
            view.FileMenu.Items.Add(new CommandMenuItem(new Commands.DeleteCommand(this)));
            view.FileMenu.Items.Add(new XamMenuSeparator());
            view.FileMenu.Items.Add(new CommandMenuItem(new Commands.CloseCommand(this)));

            view.EditMenu.Items.Add(new CommandMenuItem(new Commands.SelectAllCommand(this)));
            view.EditMenu.Items.Add(new CommandMenuItem(new Commands.CopyExecIdCommand(this)));
            view.EditMenu.Items.Add(new XamMenuSeparator());
            view.EditMenu.Items.Add(new CommandMenuItem(new Commands.ReadCommand(this)));
            view.EditMenu.Items.Add(new CommandMenuItem(new Commands.UnreadCommand(this)));
            view.EditMenu.Items.Add(new CommandMenuItem(new Commands.ReadAllCommand(this)));
            view.EditMenu.Items.Add(new CommandMenuItem(new Commands.UnreadAllCommand(this)));

            view.ViewMenu.Items.Add(new CommandMenuItem(new Commands.RefreshCommand(this)));
            view.ViewMenu.Items.Add(new CommandMenuItem(new Commands.FilterReadOnlyCommand(this)));
            view.ViewMenu.Items.Add(new CommandMenuItem(new Commands.FilterUnreadOnlyCommand(this)));

            view.ToolMenu.Items.Add(new CommandMenuItem(new Commands.ShowInputDataCommand(this)));
        }
    }
}
