/*
 * Hosts the global resource list grid and runs its commands: create, edit, add type, copy, paste,
 * delete, restart and refresh. The constructor first fills the commands dictionary, then builds
 * the menu bar and the grid's context menus from those same MenuCommand objects. After that, grid
 * selection changes switch the commands on and off. Each action hands its work to the view model
 * taken from DataContext, passing callbacks that refresh the list or re-enable Paste. Deletes,
 * whether started from the menu or from the grid itself, collect models in deleteList until every
 * selected row is in it, then ask for confirmation once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalResource;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource {

    public partial class GlobalResourceMainPanel : UserControl
    {
        /// <summary>
        /// Every command keyed by CommandKey. All lookups use the indexer, so a key not added in
        /// CreateCommands would throw KeyNotFoundException.
        /// </summary>
        private readonly IDictionary<CommandKey, MenuCommand> commands =
            new Dictionary<CommandKey, MenuCommand>();

        /// <summary>
        /// Models waiting for delete confirmation. It fills one row at a time and is cleared
        /// whenever the confirmation dialog closes.
        /// </summary>
        private readonly List<GlobalResourceModel> deleteList =
            new List<GlobalResourceModel>();

        /// <summary>
        /// The order matters: CreateMenu and the context-menu builders index commands, so
        /// CreateCommands must run before them.
        /// </summary>
        public GlobalResourceMainPanel()
        {
            InitializeComponent();
            CreateCommands();
            CreateMenu();
            XamGridUtil.AddMouseButtonRowSelectionHandler( GlobalResourceListGrid );
            XamGridUtil.SetContextMenu( GlobalResourceListGrid, CreateInRowMenuItems(),
                CreateOutRowMenuItems() );
        }

        /// <summary>
        /// Every action goes through this view model, which is read from the control's DataContext
        /// on each access.
        /// </summary>
        public GlobalResourceMainViewModel ViewModel
        {
            get
            {
                return this.CastDataContext<GlobalResourceMainViewModel>();
            }
        }

        public void Create()
        {
            ShowCreateConfigDialog();
        }

        /// <summary>
        /// ShowProperty and AddType open the same edit dialog; the flag only picks ConfigMode.Edit
        /// or ConfigMode.AddType.
        /// </summary>
        public void ShowProperty()
        {
            ShowEditConfigDialog( false );
        }

        public void AddType()
        {
            ShowEditConfigDialog( true );
        }

        /// <summary>
        /// Gathers all selected models and passes them as an array. Paste is enabled only when the
        /// view model calls back, so it stays off until something has actually been copied.
        /// </summary>
        public void Copy()
        {
            if ( GlobalResourceListGrid.SelectionSettings.SelectedRows.Count > 0 )
            {
                var selectedModels = new List<GlobalResourceModel>();
                foreach ( Row row in GlobalResourceListGrid.SelectionSettings.SelectedRows )
                {
                    selectedModels.Add( (GlobalResourceModel)row.Data );
                }

                ViewModel.Copy( selectedModels.ToArray(), () =>
                   commands[CommandKey.Paste].IsEnabled = true );
            }
        }

        /// <summary>
        /// Paste is disabled while the view model works, which stops a second paste from starting.
        /// The callback refreshes the list and then enables Paste again, so the same copy can be
        /// pasted more than once.
        /// </summary>
        public void Paste()
        {
            commands[CommandKey.Paste].IsEnabled = false;

            ViewModel.Paste( () =>
            {
                Refresh();
                commands[CommandKey.Paste].IsEnabled = true;
            });
        }

        /// <summary>
        /// Routes every selected row through AddToDeleteList. The confirmation dialog opens when
        /// the last row is added.
        /// </summary>
        public void Delete()
        {
            foreach ( Row row in GlobalResourceListGrid.SelectionSettings.SelectedRows )
            {
                var model = (GlobalResourceModel)row.Data;
                this.AddToDeleteList( model );
            }
        }

        /// <summary>
        /// Does nothing when no row is selected; otherwise all selected models are restarted
        /// together.
        /// </summary>
        public void Restart()
        {
            if ( GlobalResourceListGrid.SelectionSettings.SelectedRows.Count > 0 )
            {
                var selectedModels = new List<GlobalResourceModel>();
                foreach ( Row row in GlobalResourceListGrid.SelectionSettings.SelectedRows )
                {
                    selectedModels.Add( (GlobalResourceModel)row.Data );
                }
                ViewModel.Restart( selectedModels.ToArray() );
            }
        }

        public void Refresh()
        {
            ViewModel.Refresh();
        }

        /// <summary>
        /// Overload that passes a module name through to GlobalResourceUtil and refreshes the list
        /// after a save.
        /// </summary>
        public void ShowCreateConfigDialog( string moduleName )
        {
            GlobalResourceUtil.ShowCreateConfigDialog(
                this.GetStudioContext(),
                Studio.MainContentPanel,
                moduleName,
                () => ViewModel.Refresh() );
        }

        #region private

        /// <summary>
        /// Menu and button entry point; it passes no module name, so the utility uses null.
        /// </summary>
        private void ShowCreateConfigDialog()
        {
            GlobalResourceUtil.ShowCreateConfigDialog(
                this.GetStudioContext(),
                Studio.MainContentPanel,
                () => ViewModel.Refresh() );
        }

        private void ShowEditConfigDialog( bool addingType )
        {
            if ( GlobalResourceListGrid.SelectionSettings.SelectedRows.Count == 0 )
            {
                return;
            }

            // Uses the last row in the selection: with three rows selected, index is 2, so the
            // third row is edited.
            var index = GlobalResourceListGrid.SelectionSettings.SelectedRows.Count - 1;
            Row lastSelectedRow = GlobalResourceListGrid.SelectionSettings.SelectedRows[ index ];
            var model = (GlobalResourceModel)lastSelectedRow.Data;

            // The dialog is built only inside the Load callback, once the view model has produced
            // the info for the chosen model.
            ViewModel.Load( model, addingType, info =>
            {
                ResourceConfigPage resourceConfigPage;
                var dialog = new WizardDialog( GlobalResourceStrings.EditConfigDialogHeader );
                dialog.Height = GlobalResourceUtil.DialogHeight;
                dialog.Width = GlobalResourceUtil.DialogWidth;
                ConfigMode configMode = addingType ? ConfigMode.AddType : ConfigMode.Edit;
                resourceConfigPage = new ResourceConfigPage(
                    this.GetStudioContext(),
                    configMode,
                    info,
                    dialog.ButtonModel );
                // A successful save reloads the list so the edited or added entry shows.
                resourceConfigPage.SaveCompleted += delegate
                {
                    ViewModel.Refresh();
                };
                dialog.Append( resourceConfigPage );
                dialog.Show( Studio.MainContentPanel );
            });
        }

        /// <summary>
        /// Enables the selection-based commands when at least one row is selected and disables them
        /// all when none is.
        /// </summary>
        private void SelectedGlobalResourceChanged( object sender,
            SelectionCollectionChangedEventArgs<SelectedRowsCollection> e )
        {
            if ( GlobalResourceListGrid.SelectionSettings.SelectedRows.Count > 0 )
            {
                commands[CommandKey.AddType].IsEnabled = true;
                commands[CommandKey.ShowProperty].IsEnabled = true;
                commands[CommandKey.Copy].IsEnabled = true;
                commands[CommandKey.Delete].IsEnabled = true;
                // Restart needs at least one selected resource with pooling: if two rows are
                // selected and one has PoolType Disabled, the other one still enables it.
                commands[CommandKey.Restart].IsEnabled = ContainsPoolEnabled();
            }
            else
            {
                commands[CommandKey.AddType].IsEnabled = false;
                commands[CommandKey.ShowProperty].IsEnabled = false;
                commands[CommandKey.Copy].IsEnabled = false;
                commands[CommandKey.Delete].IsEnabled = false;
                commands[CommandKey.Restart].IsEnabled = false;
            }
        }

        /// <summary>
        /// Returns true at the first selected model whose PoolType is not Disabled, and false for
        /// an empty selection.
        /// </summary>
        private bool ContainsPoolEnabled()
        {
            foreach ( Row row in GlobalResourceListGrid.SelectionSettings.SelectedRows )
            {
                var model = (GlobalResourceModel)row.Data;
                if ( model.PoolType != Models.GlobalResource.PoolType.Disabled )
                {
                    return true;
                }
            }
            return false;
        }

        private void OnNewButtonClick( object sender, RoutedEventArgs e )
        {
            Create();
        }

        /// <summary>
        /// Double-clicking a cell opens the property dialog for the selected rows, unless the
        /// clicked row has the RowType value excluded here.
        /// </summary>
        private void OnGlobalResourceListGridCellDoubleClicked( object sender, CellClickedEventArgs e )
        {
            Cell cell = e.Cell;
            if ( cell.Row.RowType != (RowType)8 )
            {
                ShowProperty();
            }
        }


        /// <summary>
        /// Takes over the grid's own row deletion so those rows also go through confirmation and
        /// the view model.
        /// </summary>
        private void OnGlobalResourceListGridRowDeleting( object sender, CancellableRowEventArgs e )
        {
            // Cancelling stops the grid from removing the row itself; the row only disappears
            // after a confirmed ViewModel.Delete.
            e.Cancel = true;
            var model = e.Row.Data as GlobalResourceModel;
            AddToDeleteList( model );
        }

        /// <summary>
        /// Shows the confirmation inside LayoutRoot; OnDeleteConfDialogClosed decides what happens
        /// to deleteList.
        /// </summary>
        private void ShowDeleteConfDialog()
        {
            var dialog = new ConfirmDialog( GlobalResourceStrings.DeleteConfirmDialogHeader, GetDeleteConfMessage() );
            dialog.Closed += new ConfirmDialogClosedEventHandler( OnDeleteConfDialogClosed );
            dialog.Show( LayoutRoot );
        }

        /// <summary>
        /// Chooses among four messages: one selected row gives a name-based or default-type
        /// message, and any other count gives a count-based message.
        /// </summary>
        private string GetDeleteConfMessage()
        {
            GlobalResourceModel model;

            if ( this.GlobalResourceListGrid.SelectionSettings.SelectedRows.Count == 1 )
            {
                model = ( GlobalResourceModel )this.GlobalResourceListGrid.SelectionSettings.SelectedRows[0].Data;

                // Resources whose Type is the literal "default" get their own warning text.
                if ( "default" == model.Resource.Type )
                {
                    return GlobalResourceStrings.DeleteConfirmDialogMessagForDefaultType;
                }
                return string.Format( GlobalResourceStrings.DeleteConfirmDialogMessage, model.Name );
            }
            else
            {
                // With three rows selected, one of them of type "default", count is 3 and the
                // default-type plural message is formatted with 3.
                var count = GlobalResourceListGrid.SelectionSettings.SelectedRows.Count;

                if ( ContainsDefault() )
                {
                    return string.Format( GlobalResourceStrings.DeleteConfirmDialogMessagForDefaultTypePlural, count );
                }

                return string.Format( GlobalResourceStrings.DeleteConfirmDialogMessagePlural, count );
            }
        }

        /// <summary>
        /// True if any selected row's resource Type equals "default".
        /// </summary>
        private bool ContainsDefault()
        {
            foreach ( Row row in GlobalResourceListGrid.SelectionSettings.SelectedRows )
            {
                if ( "default" == ( ( GlobalResourceModel )row.Data ).Resource.Type )
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Only Yes deletes, and it passes the collected models as an array.
        /// </summary>
        private void OnDeleteConfDialogClosed( object sender, ConfirmDialogResult e )
        {
            if ( e.Option == ConfirmDialogOption.Yes )
            {
                ViewModel.Delete( deleteList.ToArray() );
            }
            // The list is cleared on every outcome, so a cancelled delete leaves nothing behind
            // for the next one.
            deleteList.Clear();
        }

        /// <summary>
        /// Called once per row, from Delete or from the grid's RowDeleting event.
        /// </summary>
        private void AddToDeleteList( GlobalResourceModel item )
        {
            deleteList.Add( item );
            // The dialog waits until the list size matches the selection: with two rows selected,
            // the first call adds one item and returns, and the second call opens the dialog.
            if ( deleteList.Count == GlobalResourceListGrid.SelectionSettings.SelectedRows.Count )
            {
                ShowDeleteConfDialog();
            }
        }

        #endregion

        #region menu

        /// <summary>
        /// Creates every MenuCommand and links it to its action. Create, Copy and Refresh keep
        /// MenuCommand's default IsEnabled; the others start disabled until selection or copy state
        /// turns them on.
        /// </summary>
        private void CreateCommands()
        {
            var createNewInfo = new MenuCommand();
            createNewInfo.Label = GlobalResourceStrings.CreateResource;
            createNewInfo.ExecuteInvoked += ( s, e ) => Create();
            commands[CommandKey.Create] = createNewInfo;

            var moreEntriesToSameName = new MenuCommand();
            moreEntriesToSameName.Label = GlobalResourceStrings.AddSameNameResource;
            moreEntriesToSameName.ExecuteInvoked += ( s, e ) => AddType();
            moreEntriesToSameName.IsEnabled = false;
            commands[CommandKey.AddType] = moreEntriesToSameName;

            var restart = new MenuCommand();
            restart.Label = GlobalResourceStrings.RestartPool;
            restart.ExecuteInvoked += ( s, e ) => Restart();
            restart.IsEnabled = false;
            commands[CommandKey.Restart] = restart;

            var delete = new MenuCommand();
            delete.Label = GlobalResourceStrings.Delete;
            delete.ExecuteInvoked += ( s, e ) => Delete();
            delete.IsEnabled = false;
            commands[CommandKey.Delete] = delete;

            var showProperty = new MenuCommand();
            showProperty.Label = GlobalResourceStrings.ShowProperty;
            showProperty.ExecuteInvoked += ( s, e ) => ShowProperty();
            showProperty.IsEnabled = false;
            commands[CommandKey.ShowProperty] = showProperty;

            var copy = new MenuCommand();
            copy.Label = GlobalResourceStrings.Copy;
            copy.ExecuteInvoked += ( s, e ) =>
            {
                Copy();
            };
            commands[CommandKey.Copy] = copy;

            var paste = new MenuCommand();
            paste.Label = GlobalResourceStrings.Paste;
            paste.ExecuteInvoked += ( s, e ) => Paste();
            paste.IsEnabled = false;
            commands[CommandKey.Paste] = paste;

            var refresh = new MenuCommand();
            refresh.Label = GlobalResourceStrings.Refresh;
            refresh.ExecuteInvoked += ( s, e ) => Refresh();
            commands[CommandKey.Refresh] = refresh;
        }

        /// <summary>
        /// Fills the File, Edit and View menus, with separators grouping the File entries.
        /// </summary>
        private void CreateMenu()
        {
            FileMenu.Items.Add( new CommandMenuItem( commands[CommandKey.Create] ) );
            FileMenu.Items.Add( new CommandMenuItem( commands[CommandKey.AddType] ) );
            FileMenu.Items.Add( new XamMenuSeparator() );
            FileMenu.Items.Add( new CommandMenuItem( commands[CommandKey.Restart] ) );
            FileMenu.Items.Add( new CommandMenuItem( commands[CommandKey.Delete] ) );
            FileMenu.Items.Add( new XamMenuSeparator() );
            FileMenu.Items.Add( new CommandMenuItem( commands[CommandKey.ShowProperty] ) );

            EditMenu.Items.Add( new CommandMenuItem( commands[CommandKey.Copy] ) );
            EditMenu.Items.Add( new CommandMenuItem( commands[CommandKey.Paste] ) );

            ViewMenu.Items.Add( new CommandMenuItem( commands[CommandKey.Refresh] ) );
        }

        /// <summary>
        /// Context menu for a right-click on a row: it holds the selection-based commands.
        /// </summary>
        private IEnumerable<object> CreateInRowMenuItems()
        {
            IList<object> inRowMenu = new List<object>();
            inRowMenu.Add( new CommandMenuItem( commands[CommandKey.Refresh] ) );
            inRowMenu.Add( new XamMenuSeparator() );
            inRowMenu.Add( new CommandMenuItem( commands[CommandKey.ShowProperty] ) );
            inRowMenu.Add( new CommandMenuItem( commands[CommandKey.Delete] ) );
            inRowMenu.Add( new XamMenuSeparator() );
            inRowMenu.Add( new CommandMenuItem( commands[CommandKey.Copy] ) );
            inRowMenu.Add( new CommandMenuItem( commands[CommandKey.Paste] ) );
            inRowMenu.Add( new XamMenuSeparator() );
            inRowMenu.Add( new CommandMenuItem( commands[CommandKey.AddType] ) );
            inRowMenu.Add( new XamMenuSeparator() );
            inRowMenu.Add( new CommandMenuItem( commands[CommandKey.Restart] ) );
            return inRowMenu;
        }

        /// <summary>
        /// Context menu for a right-click outside any row: only Refresh, Create and Paste, none of
        /// which needs a selection.
        /// </summary>
        private IEnumerable CreateOutRowMenuItems()
        {
            IList<object> outRowMenu = new List<object>();
            outRowMenu.Add( new CommandMenuItem( commands[CommandKey.Refresh] ) );
            outRowMenu.Add( new XamMenuSeparator() );
            outRowMenu.Add( new CommandMenuItem( commands[CommandKey.Create] ) );
            outRowMenu.Add( new CommandMenuItem( commands[CommandKey.Paste] ) );
            return outRowMenu;
        }
        #endregion
    }
}
