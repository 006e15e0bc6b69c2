/*
 * Shows the global schemas in a grid, with Delete, Show Property and Refresh commands in the file
 * and view menus and in the grid's context menu, and draws a tree preview of the selected schema.
 * The constructor builds the commands first, then the menus that use them, then hooks up the grid
 * events. Both the Delete command and the grid's own row deletion go through ConfirmAndThenDelete.
 * It gathers items until their count matches the selection, then opens one confirmation dialog;
 * that dialog's close handler deletes the batch on Yes and always empties it. Selection changes
 * turn Delete and Show Property on or off and rebuild the preview tree.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Sollador.DataSpider.Framework;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalResource;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalSchema;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.GlobalSchema;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Designer;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalSchema
{
    public partial class GlobalSchemaMainPanel : UserControl
    {
        /// <summary>
        /// Each value gets exactly one MenuCommand, registered in CreateCommands.
        /// </summary>
        public enum CommandKey
        {
            Delete,
            ShowProperty,
            Refresh,
        }

        /// <summary>
        /// Every menu item built for a key is handed this same MenuCommand instance, so the
        /// selection handler toggles IsEnabled in one place for all of them.
        /// </summary>
        private readonly IDictionary<CommandKey, MenuCommand> commands = new Dictionary<CommandKey, MenuCommand>();

        // delete할 ref를 모아서 한번에 삭제한다.
        private readonly List<GlobalSchemaModel> itemsToBeDeleted = new List<GlobalSchemaModel>();

        public GlobalSchemaMainPanel()
        {
            InitializeComponent();
            // Must run before CreateMenu and the context-menu builders, which index the dictionary
            // directly and would throw KeyNotFoundException on an empty one.
            CreateCommands();
            CreateMenu();

            XamGridUtil.AddMouseButtonRowSelectionHandler(SchemaList.GlobalSchemaListGrid);
            // Right-clicking a row offers Refresh, Show Property and Delete; anywhere else offers
            // only Refresh.
            XamGridUtil.SetContextMenu(SchemaList.GlobalSchemaListGrid, CreateInRowMenuItems(), CreateOutRowMenuItems());
            SchemaList.GlobalSchemaListGrid.CellDoubleClicked += OnGlobalSchemaListGridCellDoubleClicked;
            SchemaList.GlobalSchemaListGrid.RowDeleting += OnGlobalSchemaListGridRowDeleting;
            SchemaList.GlobalSchemaListGrid.SelectedRowsCollectionChanged += SelectedGlobalSchemaChanged;
        }

        public GlobalSchemaListPanelViewModel ViewModel
        {
            // The cast DataContext is read again on every access, not cached.
            get { return ControlUtil.CastDataContext<GlobalSchemaListPanelViewModel>(this); }
        }

        public void Delete()
        {
            // ToList materializes the selection before any call. With three selected rows, the
            // third call brings the batch to three and opens the single dialog.
            SchemaList.GlobalSchemaListGrid.SelectionSettings.SelectedRows.Select(row => row.Data as GlobalSchemaModel).ToList().ForEach(ConfirmAndThenDelete);
        }

        public void ShowProperty()
        {
            // With nothing selected no dialog opens.
            if (SchemaList.GlobalSchemaListGrid.SelectionSettings.SelectedRows.Count == 0)
            {
                return;
            }

            // Shows the last selected row. The tree preview in SelectedGlobalSchemaChanged uses
            // the first one.
            int lastSelectedRow = SchemaList.GlobalSchemaListGrid.SelectionSettings.SelectedRows.Count - 1;
            Row selectedRefRow = SchemaList.GlobalSchemaListGrid.SelectionSettings.SelectedRows[lastSelectedRow];
            var model = (GlobalSchemaModel)selectedRefRow.Data;

            var dialog = new WizardDialog(GlobalSchemaStrings.PropertyTitle) { Height = 600, Width = 600 };
            var configPage = new SchemaConfigPage(StudioUtil.GetStudioContext(this), model, dialog.ButtonModel);
            // Reloads the list once the property page has saved.
            configPage.SaveCompleted += (o, e) => Refresh();
            dialog.Append(configPage);
            dialog.Show(Studio.MainContentPanel);
        }

        public void Refresh()
        {
            ViewModel.Refresh();
        }

        private void SelectedGlobalSchemaChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            // Cleared first, so the old preview also disappears when the selection becomes empty.
            SchemaList.SchemaTree.Children.Clear();

            if (SchemaList.GlobalSchemaListGrid.SelectionSettings.SelectedRows.Count > 0)
            {
                commands[CommandKey.ShowProperty].IsEnabled = true;
                commands[CommandKey.Delete].IsEnabled = true;

                Row selectedRefRow = SchemaList.GlobalSchemaListGrid.SelectionSettings.SelectedRows[0];

                // Steps the enumerator Index + 1 times. For example, Index 2 means three MoveNext
                // calls, and Current is the third schema. This relies on grid row order matching
                // the order of GlobalSchemas.
                var iterator = ViewModel.ListModel.GlobalSchemas.GetEnumerator();
                for (int i = 0; i <= selectedRefRow.Index; i++)
                {
                    iterator.MoveNext();
                }
                GlobalSchemaModel model = iterator.Current;

                if (model != null)
                {
                    string schema = model.Schema.Schema;
                    // The preview is built from the schema text held in the wrapped GlobalSchema.
                    SchemaList.SchemaTree.Children.Add(DesignerProxy.GenerateSchemaTree(schema));
                }
            }
            else
            {
                commands[CommandKey.ShowProperty].IsEnabled = false;
                commands[CommandKey.Delete].IsEnabled = false;
            }
        }

        private void OnGlobalSchemaListGridCellDoubleClicked(object sender, CellClickedEventArgs e)
        {
            // The add-new row holds no schema, so double-clicking it opens nothing.
            if (e.Cell.Row.RowType != RowType.AddNewRow)
            {
                ShowProperty();
            }
        }

        private void OnGlobalSchemaListGridRowDeleting(object sender, CancellableRowEventArgs e)
        {
            // Cancels the grid's own removal; the row is removed only through the view model after
            // confirmation.
            e.Cancel = true;
            var model = e.Row.Data as GlobalSchemaModel;
            ConfirmAndThenDelete(model);
        }

        private void ConfirmAndThenDelete(GlobalSchemaModel item)
        {
            // Items stay in the batch until the dialog closes. A call that does not bring the
            // count up to the selection count shows nothing.
            itemsToBeDeleted.Add(item);

            // 선택된 ref의 수가 같아졌을 때 다이얼로그를 보여준다.
            if (itemsToBeDeleted.Count == SchemaList.GlobalSchemaListGrid.SelectionSettings.SelectedRows.Count)
            {
                ShowDeleteConfDialog(itemsToBeDeleted);
            }
        }

        private void ShowDeleteConfDialog(IEnumerable<GlobalSchemaModel> schemas)
        {
            // Names are joined with a bare comma, e.g. "A,B", and inserted into the localized
            // message.
            string schemaNames = string.Join(",", schemas.Select(schema => schema.Name));
            var dialog = new ConfirmDialog(
                GlobalSchemaStrings.DeleteTitle,
                string.Format(GlobalSchemaStrings.DeleteMessage, schemaNames));

            // The deletion itself happens in the Closed handler, not here.
            dialog.Closed += OnDeleteConfDialogClosed;
            dialog.Show(LayoutRoot);
        }

        private void CreateCommands()
        {
            // Show Property and Delete start disabled until a selection enables them; Refresh is
            // left at MenuCommand's default.
            var showProperty = new MenuCommand
            {
                Label = GlobalResourceStrings.ShowProperty,
                IsEnabled = false
            };
            showProperty.ExecuteInvoked += (s, e) => ShowProperty();
            commands[CommandKey.ShowProperty] = showProperty;

            var deleteRef = new MenuCommand
            {
                Label = GlobalResourceStrings.Delete,
                IsEnabled = false
            };
            deleteRef.ExecuteInvoked += (s, e) => Delete();
            commands[CommandKey.Delete] = deleteRef;

            var refresh = new MenuCommand
            {
                Label = GlobalResourceStrings.Refresh
            };
            refresh.ExecuteInvoked += (s, e) => Refresh();
            commands[CommandKey.Refresh] = refresh;
        }

        private void OnDeleteConfDialogClosed(object sender, ConfirmDialogResult e)
        {
            // Only Yes deletes; any other option just discards the batch.
            switch (e.Option)
            {
                case ConfirmDialogOption.Yes:
                    ViewModel.Delete(itemsToBeDeleted);
                    break;
            }

            // Emptying the batch on every close lets the next delete start counting from zero.
            itemsToBeDeleted.Clear();
        }

        private void CreateMenu()
        {
            // File menu holds Delete, a separator, then Show Property; the view menu holds
            // Refresh.
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Delete]));
            FileMenu.Items.Add(new XamMenuSeparator());
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.ShowProperty]));

            ViewMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
        }

        private IEnumerable<object> CreateInRowMenuItems()
        {
            IList<object> menuItems = new List<object>();
            menuItems.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
            menuItems.Add(new XamMenuSeparator());
            menuItems.Add(new CommandMenuItem(commands[CommandKey.ShowProperty]));
            menuItems.Add(new CommandMenuItem(commands[CommandKey.Delete]));
            return menuItems;
        }

        /// <summary>
        /// Returns the non-generic IEnumerable, unlike the in-row builder.
        /// </summary>
        private System.Collections.IEnumerable CreateOutRowMenuItems()
        {
            // refresh still enabled out-row
            IList<object> menuItems = new List<object>();
            menuItems.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
            return menuItems;
        }
    }
}
