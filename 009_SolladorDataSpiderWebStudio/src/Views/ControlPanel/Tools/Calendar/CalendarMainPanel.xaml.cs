/*
 * Hosts the calendar grid and routes its create, edit, delete and refresh actions. The commands
 * are built once, on the first load, and the file and view menus, the new button and both grid
 * context menus share them. Create and edit open a CalendarConfigDialog and refresh the view model
 * only when it closes with OK. Deletion gathers one calendar per selected row into deleteList,
 * then asks for confirmation. The view model deletes the gathered calendars only on Yes, and the
 * list is emptied either way.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Calendar;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Calendar;

using Infragistics.Controls.Grids;
using Infragistics.Controls.Menus;
using Infragistics.Controls.Menus.Primitives;

#endregion

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar
{
    public partial class CalendarMainPanel : UserControl
    {

        #region Private Fields

        private bool initialized;
        /// <summary>
        /// Commands keyed by CommandKey. CreateCommands fills this map, and CreateMenu and the
        /// context-menu builders read it, so CreateCommands must run first or their indexer lookups
        /// throw KeyNotFoundException.
        /// </summary>
        readonly IDictionary<CommandKey, MenuCommand> commands = new Dictionary<CommandKey, MenuCommand>();
        /// <summary>
        /// Calendars waiting for delete confirmation. The list fills one entry at a time and is
        /// cleared after the confirmation dialog closes.
        /// </summary>
        readonly List<CalendarInfoModel> deleteList = new List<CalendarInfoModel>();

        #endregion

        #region Ctor

        public CalendarMainPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        public CalendarMainViewModel ViewModel
        {
            get
            {
                return this.CastDataContext<CalendarMainViewModel>();
            }
        }

        #endregion

        #region Dependency Properties

        public bool CanEdit
        {
            get { return (bool)GetValue(CanEditProperty); }
            set { SetValue(CanEditProperty, value); }
        }

        /// <summary>
        /// The change callback forwards the new value to OnCanEditChanged, so the grid's delete-key
        /// behaviour follows CanEdit.
        /// </summary>
        public static readonly DependencyProperty CanEditProperty =
            DependencyProperty.Register("CanEdit",
                                        typeof(bool),
                                        typeof(CalendarMainPanel),
                                        new PropertyMetadata((d, e) => { ((CalendarMainPanel)d).OnCanEditChanged((bool)e.NewValue); }));

        #endregion

        #region Public Methods

        public void ShowCreateCalendarDialog()
        {
            // Passes null as the calendar name, whereas the edit path passes the selected
            // calendar's name. Both paths also pass the names of all calendars currently in the
            // view model.
            var viewModel = new CalendarConfigViewModel(Studio.StudioContext, null, GetCalendarNames());
            var dialog = new CalendarConfigDialog(viewModel);
            dialog.Closed += OnCalendarConfigDialogClosed;
            dialog.Show(LayoutRoot);
        }

        public void ShowEditCalendarDialog()
        {
            // Does nothing when no row is selected. With several rows selected, the last one is
            // edited; for example, with three selected rows it uses index 2.
            if (CalendarGrid.SelectionSettings.SelectedRows.Count > 0) {
                var row = CalendarGrid.SelectionSettings.SelectedRows[CalendarGrid.SelectionSettings.SelectedRows.Count - 1];
                var calendar = (CalendarInfoModel)row.Data;
                var name = calendar.Name;
                var viewModel = new CalendarConfigViewModel(Studio.StudioContext, name, GetCalendarNames());
                var dialog = new CalendarConfigDialog(viewModel);
                dialog.Closed += OnCalendarConfigDialogClosed;
                dialog.Show(LayoutRoot);
            }
        }

        public void Delete()
        {
            // Each selected row is added in turn. The add that makes deleteList as long as the
            // selection opens the confirmation dialog. With no rows selected, nothing happens.
            foreach (var row in CalendarGrid.SelectionSettings.SelectedRows) {
                var calendar = (CalendarInfoModel)row.Data;
                AddToDeleteList(calendar);
            }
        }

        public void Refresh()
        {
            ViewModel.Refresh();
        }

        #endregion

        #region Event Handling Methods

        private void OnCalendarGridRowDeleting(object sender, CancellableRowEventArgs e)
        {
            // Cancelling keeps the grid from removing the row itself. Removal goes through
            // deleteList, the confirmation dialog and ViewModel.Delete instead.
            e.Cancel = true;
            var calendar = (CalendarInfoModel)e.Row.Data;
            AddToDeleteList(calendar);
        }

        private void OnCalendarGridCellDoubleClicked(object sender, CellClickedEventArgs e)
        {
            ShowEditCalendarDialog();
        }

        private void OnCalendarConfigDialogClosed(object sender, CalendarConfigDialogClosedEventArgs e)
        {
            // Any result other than OK leaves the grid as it was.
            if (e.Result == CalendarConfigDialogResult.OK) {
                Refresh();
            }
        }

        private void OnDeleteConfDialogClosed(object sender, ConfirmDialogResult e)
        {
            if (e.Option == ConfirmDialogOption.Yes) {
                ViewModel.Delete(deleteList.ToArray());
            }
            // Cleared on both Yes and No, so the next deletion starts from an empty list and its
            // count check in AddToDeleteList stays correct.
            deleteList.Clear();
        }

        #endregion

        #region Buddy Property Methods

        void OnCanEditChanged(bool canEdit)
        {
            // When editing is not allowed, the Delete key no longer removes selected rows, so
            // OnCalendarGridRowDeleting is not reached from the keyboard.
            CalendarGrid.DeleteKeyAction = canEdit ? DeleteKeyAction.DeleteSelectedRows : DeleteKeyAction.None;
        }

        #endregion

        #region Miscellaneous Private Methods

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Guards against a repeated load, which would otherwise add a second set of menu items
            // and context-menu handlers.
            if (initialized) {
                return;
            }

            CreateCommands();
            NewButton.Command = commands[CommandKey.Create];
            CreateMenu();

            XamGridUtil.AddMouseButtonRowSelectionHandler(CalendarGrid);
            XamGridUtil.SetContextMenu(CalendarGrid, CreateInRowMenuItems(), CreateOutRowMenuItems());

            initialized = true;
        }

        void AddToDeleteList(CalendarInfoModel calendar)
        {
            deleteList.Add(calendar);
            // Example: with two rows selected, the first add gives a count of 1 and shows nothing;
            // the second gives 2 and opens the dialog.
            if (deleteList.Count == CalendarGrid.SelectionSettings.SelectedRows.Count) {
                ShowDeleteConfDialog();
            }
        }

        void ShowDeleteConfDialog()
        {
            var dialog = new ConfirmDialog(CalendarStrings.DeleteCalendar, GetDeleteConfMessage());
            dialog.Closed += OnDeleteConfDialogClosed;
            dialog.Show(LayoutRoot);
        }

        string GetDeleteConfMessage()
        {
            var count = deleteList.Count;
            // One calendar gives the singular message with its name; for example, three calendars
            // give the plural message with 3.
            if (count == 1) {
                var model = deleteList[0];
                return String.Format(CalendarStrings.DeleteConfirmMessage, model.Name);
            }
            return String.Format(CalendarStrings.DeleteConfirmMessagePlural, count);
        }

        string[] GetCalendarNames()
        {
            var list = new List<String>();
            foreach (var calendar in ViewModel.Calendars) {
                list.Add(calendar.Name);
            }
            return list.ToArray();
        }

        #endregion

        #region Command/Menu Creation Methods

        void CreateCommands()
        {
            var createCommand = new MenuCommand {
                Label = CalendarStrings.CreateCalendar
            };
            createCommand.ExecuteInvoked += delegate
            {
                ShowCreateCalendarDialog();
            };
            // IsEnabled is copied from CanEdit at the moment the command is built. The Edit and
            // Refresh commands leave it unset.
            createCommand.IsEnabled = CanEdit;
            commands[CommandKey.Create] = createCommand;

            var editCommand = new MenuCommand {
                Label = CalendarStrings.EditCalendar
            };
            editCommand.ExecuteInvoked += delegate
            {
                ShowEditCalendarDialog();
            };
            commands[CommandKey.Edit] = editCommand;

            var deleteCommand = new MenuCommand {
                Label = CalendarStrings.Delete
            };
            deleteCommand.ExecuteInvoked += delegate
            {
                Delete();
            };
            deleteCommand.IsEnabled = CanEdit;
            commands[CommandKey.Delete] = deleteCommand;

            var refreshCommand = new MenuCommand {
                Label = CalendarStrings.Refresh
            };
            refreshCommand.ExecuteInvoked += delegate
            {
                Refresh();
            };
            commands[CommandKey.Refresh] = refreshCommand;
        }

        void CreateMenu()
        {
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Create]));
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Edit]));
            FileMenu.Items.Add(new XamMenuSeparator());
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Delete]));

            ViewMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
        }

        /// <summary>
        /// Menu shown when the context menu opens over a row. It offers the row actions edit and
        /// delete besides refresh.
        /// </summary>
        IEnumerable<object> CreateInRowMenuItems()
        {
            IList<object> items = new List<object>();
            items.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
            items.Add(new XamMenuSeparator());
            items.Add(new CommandMenuItem(commands[CommandKey.Edit]));
            items.Add(new CommandMenuItem(commands[CommandKey.Delete]));
            return items;
        }

        /// <summary>
        /// Menu shown outside the rows. It offers create and refresh but no row actions.
        /// </summary>
        IEnumerable<object> CreateOutRowMenuItems()
        {
            IList<object> items = new List<object>();
            items.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
            items.Add(new XamMenuSeparator());
            items.Add(new CommandMenuItem(commands[CommandKey.Create]));
            return items;
        }

        #endregion

    }
}
