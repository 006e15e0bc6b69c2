/*
 * Lists mount points in a grid and offers mount, change, unmount, property and refresh actions
 * from the File and View menus and from the grid's context menus. Every menu entry wraps one
 * MenuCommand from a shared dictionary, so enabling or disabling a command updates all of its
 * entries at once. Grid selection changes switch the row commands on or off. Each action opens a
 * dialog, and a dialog that reports an update triggers ViewModel.Refresh. Unmount gathers the
 * selected rows into a list, asks for confirmation, passes the gathered mounts to
 * ViewModel.Unmount on Yes, and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Explorer.Property;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount
{
    public partial class MountMainPanel : UserControl
    {
        /// <summary>
        /// Holds the mounts gathered for one unmount confirmation. It is emptied when that dialog
        /// closes, whatever the answer.
        /// </summary>
        private readonly List<MountModel> unmountList = new List<MountModel>();
        /// <summary>
        /// Looking up a key that CreateCommands did not add throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<CommandKey, MenuCommand> commands = new Dictionary<CommandKey,MenuCommand>();
                
        public MountMainPanel()
        {
            this.InitializeComponent();
            // This must run before CreateMenu and SetContextMenu, because they look up entries in
            // commands.
            CreateCommands();

            this.MountPointListGrid.SelectedRowsCollectionChanged += SelectedMountPointChanged;
            CreateMenu();

            XamGridUtil.AddMouseButtonRowSelectionHandler(this.MountPointListGrid);

            XamGridUtil.SetContextMenu(this.MountPointListGrid, CreateInRowMenuItems(), CreateOutRowMenuItems());
        }

        public MountMainViewModel ViewModel
        {
            get { return ControlUtil.CastDataContext<MountMainViewModel>(this); }
        }

        
        private void SelectedMountPointChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            // Only a change from an empty to a non-empty selection, or back, toggles the three row
            // commands. Moving between two non-empty selections leaves them as they are.
            if (e.NewSelectedItems.Count > 0 && e.PreviouslySelectedItems.Count == 0)
            {
                this.commands[CommandKey.ChangeMountPoint].IsEnabled = true;
                this.commands[CommandKey.Unmount].IsEnabled = true;
                this.commands[CommandKey.ShowProperty].IsEnabled = true;
            }

            if (e.NewSelectedItems.Count == 0 && e.PreviouslySelectedItems.Count > 0)
            {
                this.commands[CommandKey.ChangeMountPoint].IsEnabled = false;
                this.commands[CommandKey.Unmount].IsEnabled = false;
                this.commands[CommandKey.ShowProperty].IsEnabled = false;
            }
        }
        
        public void Mount()
        {
            MountPointConfigDialog dlg = new MountPointConfigDialog();
            dlg.Closed += OnMountPointConfigDialogClosed;
            DialogUtil.ShowModalDialog(LayoutRoot, dlg);
        }

        public void ChangeMountPoint()
        {
            // Returns without action when no row is selected.
            if (this.MountPointListGrid.SelectionSettings.SelectedRows.Count == 0)
            {
                return;
            }
            
            // With several rows selected, only the first is used.
            Row row = this.MountPointListGrid.SelectionSettings.SelectedRows[0];
            MountModel mount = row.Data as MountModel;

            string device = mount.Device;
            string absolutePath = mount.MountPoint.AbsolutePath;

            MountPointChangeDialog dlg = new MountPointChangeDialog(device, absolutePath);
            dlg.Closed += OnMountPointChangeDialogClosed;
            DialogUtil.ShowModalDialog(LayoutRoot, dlg);
        }

        public void Unmount()
        {
            // Each selected row is added in turn. AddToUnmountList shows the confirmation only
            // after the last one. For example, with three rows selected, the dialog opens on the
            // third add.
            foreach (Row row in this.MountPointListGrid.SelectionSettings.SelectedRows)
            {
                MountModel mount = (MountModel)row.Data;
                AddToUnmountList(mount);
            }
        }

        public void ShowProperty()
        {
            if (this.MountPointListGrid.SelectionSettings.SelectedRows.Count == 0)
            {
                return;
            }

            Row row = this.MountPointListGrid.SelectionSettings.SelectedRows[0];
            string path = ((MountModel)row.Data).MountPoint.AbsolutePath;

            // Opened with dlg.Show rather than DialogUtil.ShowModalDialog. The panel refreshes
            // only if the dialog reports an update.
            FilePropertyDialog dlg = new FilePropertyDialog(path, "/WebStudio.Studio;component/Images/ControlPanel/Mount/MountPoint.png", true);
            dlg.Closed += OnPropertyDialogClosed;
            dlg.Show(LayoutRoot);
        }

        public void Refresh()
        {
            this.ViewModel.Refresh();
        }
        
        private void OnPropertyDialogClosed(object sender, FilePropertyClosedEventArgs e)
        {
            if (e.IsUpdated)
            {
                Refresh();
            }
        }

        private void OnMountPointListGridCellDoubleClicked(object sender, CellClickedEventArgs e)
        {
            Cell cell = e.Cell;

            // Double-clicking the Name cell of a data row opens its properties. The add-new row is
            // excluded because it holds no mount.
            if (cell.Column.Key == "Name" && cell.Row.RowType != RowType.AddNewRow)
            {
                ShowProperty();
            }
        }
        
        private void OnNewButtonClick(object sender, RoutedEventArgs e)
        {
            Mount();
        }

        private void OnMountPointConfigDialogClosed(object sender, MountPointConfigClosedEventArgs e)
        {
            if (e.IsUpdated)
            {
                Refresh();
            }

        }

        private void OnMountPointChangeDialogClosed(object sender, MountPointChangeClosedEventArgs e)
        {
            if (e.IsUpdated)
            {
                Refresh();
            }

        }

        private void UnmountConfirmDialogClosed(object sender, ConfirmDialogResult e)
        {
            if (e.Option == ConfirmDialogOption.Yes)
            {
                // The list is copied to an array first, because it is cleared right after this
                // block.
                MountModel[] mounts = this.unmountList.ToArray();
                this.ViewModel.Unmount(mounts);
            }

            // Cleared on both Yes and No, so the next Unmount starts from an empty list.
            this.unmountList.Clear();
        }

        private void AddToUnmountList(MountModel mount)
        {
            this.unmountList.Add(mount);

            // The dialog opens once the gathered count equals the selected row count. If there is
            // no selection, Unmount adds nothing and no dialog opens.
            if (this.unmountList.Count == this.MountPointListGrid.SelectionSettings.SelectedRows.Count)
            {
                ShowUnmountConfDialog();
            }
        }

        private void ShowUnmountConfDialog()
        {
            ConfirmDialog dlg = new ConfirmDialog(MountStrings.Unmount, GetUnmountConfMessage());
            dlg.Closed += new ConfirmDialogClosedEventHandler(UnmountConfirmDialogClosed);
            DialogUtil.ShowModalDialog(this.LayoutRoot, dlg);
        }

        private string GetUnmountConfMessage()
        {
            int cnt = this.unmountList.Count;

            // One mount gives a message with its name. More than one gives the plural message with
            // the count; for example, 3 mounts format the plural text with 3.
            if (cnt == 1)
            {
                MountModel mount = this.unmountList[0];
                return string.Format(Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount.MountStrings.UnmountConfirmMessage, mount.Name);
            }
            else
            {
                return string.Format(Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount.MountStrings.UnmountConfirmMessagePlural, cnt);
            }
        }

        /// <summary>
        /// Mount and Refresh start enabled because they need no selection. ChangeMountPoint,
        /// Unmount and ShowProperty start disabled until SelectedMountPointChanged enables them.
        /// </summary>
        private void CreateCommands()
        {
            MenuCommand mountcommand = new MenuCommand();
            mountcommand.Label = Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount.MountStrings.Mount;
            mountcommand.ExecuteInvoked += delegate { Mount(); };
            this.commands[CommandKey.Mount] = mountcommand;

            MenuCommand changeMountPointCommand = new MenuCommand();
            changeMountPointCommand.Label = Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount.MountStrings.ChangeMountPoint;
            changeMountPointCommand.ExecuteInvoked += delegate { ChangeMountPoint(); };
            changeMountPointCommand.IsEnabled = false;
            this.commands[CommandKey.ChangeMountPoint] = changeMountPointCommand;

            MenuCommand unmountCommand = new MenuCommand();
            unmountCommand.Label = Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount.MountStrings.Unmount;
            unmountCommand.ExecuteInvoked += delegate { Unmount(); };
            unmountCommand.IsEnabled = false;
            this.commands[CommandKey.Unmount] = unmountCommand;

            MenuCommand showPropertyCommand = new MenuCommand();
            showPropertyCommand.Label = Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount.MountStrings.ShowProperty;
            showPropertyCommand.ExecuteInvoked += delegate { ShowProperty(); };
            showPropertyCommand.IsEnabled = false;
            this.commands[CommandKey.ShowProperty] = showPropertyCommand;

            MenuCommand refreshCommand = new MenuCommand();
            refreshCommand.Label = Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount.MountStrings.Refresh;
            refreshCommand.ExecuteInvoked += delegate { Refresh(); };
            this.commands[CommandKey.Refresh] = refreshCommand;

        }

        private void CreateMenu()
        {
            CreateFileMenu();
            CreateViewMenu();
        }

        private void CreateFileMenu()
        {
            // Each CommandMenuItem wraps the same command object as the matching context-menu
            // entry, so labels and enabled state stay in step.
            this.FileMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Mount]));
            this.FileMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.ChangeMountPoint]));
            this.FileMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Unmount]));
            this.FileMenu.Items.Add(new XamMenuSeparator());
            this.FileMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.ShowProperty]));
        }

        private void CreateViewMenu()
        {
            this.ViewMenu.Items.Add((new CommandMenuItem(this.commands[CommandKey.Refresh])));
        }

        /// <summary>
        /// Refresh followed by the three row commands. Their enabled state follows the selection
        /// through the shared commands.
        /// </summary>
        private IEnumerable<object> CreateInRowMenuItems()
        {
            IList<object> items = new List<object>();
            items.Add(new CommandMenuItem(this.commands[CommandKey.Refresh]));
            items.Add(new XamMenuSeparator());
            items.Add(new CommandMenuItem(this.commands[CommandKey.ChangeMountPoint]));
            items.Add(new CommandMenuItem(this.commands[CommandKey.Unmount]));
            items.Add(new XamMenuSeparator());
            items.Add(new CommandMenuItem(this.commands[CommandKey.ShowProperty]));
            return items;
        }

        /// <summary>
        /// Only Refresh and Mount, the two commands that need no selected row.
        /// </summary>
        private IEnumerable<object> CreateOutRowMenuItems()
        {
            IList<object> items = new List<object>();
            items.Add(new CommandMenuItem(this.commands[CommandKey.Refresh]));
            items.Add(new XamMenuSeparator());
            items.Add(new CommandMenuItem(this.commands[CommandKey.Mount]));
            return items;
        }
    }
}
