/*
 * Hosts the grid of deployed services and turns menu, context-menu and grid events into calls on
 * MyServicesViewModel, which owns the list data. Deletion gathers the selected items in deleteList
 * until their count matches the selection size, then asks for confirmation before passing them to
 * the view model. Renaming is gated by startEditing: a cell edit is cancelled and a warning shown
 * first, and only after OK is edit mode entered for real. Clone and property dialogs open over
 * LayoutRoot, and their Closed handlers apply the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Explorer.Property;
using Sollador.DataSpider.WebStudio.Views.MyApps.Services.Property;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Services;

using Infragistics.Controls.Grids;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Services {
  public partial class MyServices : UserControl, IMyServices {
    private readonly StudioContext context;
    private readonly MyServicesViewModel viewModel;
    private readonly CommandDictionary commands;
    /// <summary>
    /// Items gathered for one confirm dialog; cleared when a new Delete starts, when the selection
    /// changes and after the dialog closes, so entries never carry over into a later deletion.
    /// </summary>
    private readonly List<ServiceItem> deleteList = new List<ServiceItem>();
    /// <summary>
    /// Set only after the rename warning is accepted; it lets the next edit-mode entry through and
    /// is reset when the cell leaves edit mode.
    /// </summary>
    private bool startEditing;

    /// <summary>
    /// Order matters: InitializeComponent must run first so LayoutRoot, TaskPanel and
    /// ServiceListGrid exist, and commands must be built before TaskPanel and the menus read from
    /// them.
    /// </summary>
    public MyServices(StudioContext context) {
      InitializeComponent();

      Assert.NotNull(context, "StudioContext");
      this.context = context;

      this.viewModel = new MyServicesViewModel(context);
      this.commands = new CommandDictionary(this);
      LayoutRoot.DataContext = this.viewModel;

      TaskPanel.Initialize(MyServicesStrings.Title, commands);
      TaskPanel.HelpPath = HelpUtil.MyServicesPath;
      CreateMenu();

      XamGridUtil.AddMouseButtonRowSelectionHandler(ServiceListGrid);
      XamGridUtil.SetContextMenu(ServiceListGrid, CreateInRowMenuItems(), CreateOutRowMenuItems());
    }

    /// <summary>
    /// Adds every selected row; AddToDeleteList opens the confirm dialog on the last add, e.g.
    /// three selected rows give one dialog after the third add. With no selection nothing is added
    /// and no dialog appears.
    /// </summary>
    public void Delete() {
      deleteList.Clear();
      foreach (Row row in ServiceListGrid.SelectionSettings.SelectedRows) {
        ServiceItem service = (ServiceItem) row.Data;
        AddToDeleteList(service);
      }
    }

    /// <summary>
    /// Targets the Name cell of the last entry in the selection collection and does nothing when
    /// nothing is selected. OnWarningDialogClosed calls it again after setting startEditing, so the
    /// entering-edit handler lets it pass.
    /// </summary>
    public void EnterEditMode() {
      if (ServiceListGrid.SelectionSettings.SelectedRows.Count > 0) {
        Row row = ServiceListGrid.SelectionSettings.SelectedRows[ServiceListGrid.SelectionSettings.SelectedRows.Count - 1];
        ServiceListGrid.EnterEditMode(row.Cells["Name"]);
      }
    }

    /// <summary>
    /// Opens properties for the last selected item; if the dialog reports an update on close, the
    /// whole list is reloaded.
    /// </summary>
    public void ShowProperty() {
      if (ServiceListGrid.SelectionSettings.SelectedRows.Count > 0) {
        Row row = ServiceListGrid.SelectionSettings.SelectedRows[ServiceListGrid.SelectionSettings.SelectedRows.Count - 1];
        ServicePropertyDialog property = new ServicePropertyDialog(context, (ServiceItem) row.Data);
        property.Closed += OnPropertyDialogClosed;
        property.Show(LayoutRoot);
      }
    }

    public void Close() {
      Studio.Instance.CloseContentTab(this);
    }

    /// <summary>
    /// The dialog receives the selected name and all current names; the clone itself is requested
    /// only in OnCloneNameInputDialogClosed when a name comes back.
    /// </summary>
    public void Clone() {
      if (ServiceListGrid.SelectionSettings.SelectedRows.Count > 0) {
        Row row = ServiceListGrid.SelectionSettings.SelectedRows[ServiceListGrid.SelectionSettings.SelectedRows.Count - 1];
        string baseName = ((ServiceItem) row.Data).Name;
        CloneNameInputDialog cloneDialog = new CloneNameInputDialog(baseName, viewModel.ServiceList.Names);
        cloneDialog.Closed += OnCloneNameInputDialogClosed;
        cloneDialog.Show(LayoutRoot);
      }
    }

    public void SelectAll() {
      foreach (Row row in ServiceListGrid.Rows) {
        ServiceListGrid.SelectionSettings.SelectedRows.Add(row);
      }
    }

    public void Refresh() {
      viewModel.Refresh();
    }

    /// <summary>
    /// Shows the first newly selected item in the task panel, or clears the detail when the
    /// selection became empty. Clearing deleteList drops a half-collected deletion, so a stale
    /// count cannot later match a different selection.
    /// </summary>
    private void OnServiceListGridSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e) {
      ServiceItem selected = (e.NewSelectedItems.Count > 0) ? (ServiceItem) e.NewSelectedItems[0].Data : null;
      TaskPanel.ShowDetail(selected);
      deleteList.Clear();
    }

    /// <summary>
    /// Grid deletion is always cancelled here; the row is only queued, and removal happens through
    /// the view model after confirmation, when Undeploy reports the name back.
    /// </summary>
    private void OnServiceListGridRowDeleting(object sender, CancellableRowEventArgs e) {
      ServiceItem service = (ServiceItem) e.Row.Data;
      e.Cancel = true;
      AddToDeleteList(service);
    }

    /// <summary>
    /// Only Yes deletes; the list is copied first and then cleared on every outcome, so the next
    /// deletion starts empty.
    /// </summary>
    private void OnDeleteConfDialogClosed(object sender, ConfirmDialogResult e) {
      if (e.Option == ConfirmDialogOption.Yes) {
        ServiceItem[] services = deleteList.ToArray();
        viewModel.Delete(services);
      }
      deleteList.Clear();
    }

    /// <summary>
    /// Any data-row edit that was not unlocked through the warning dialog is cancelled and the
    /// warning shown; other row types are left alone.
    /// </summary>
    private void OnServiceListGridCellEnteringEditMode(object sender, BeginEditingCellEventArgs e) {
      if (!startEditing && e.Cell.Row.RowType == RowType.DataRow) {
        e.Cancel = true;
        ShowRenameWarningDialog();
      }
    }

    private void OnWarningDialogClosed(object sender, WarningDialogClosedEventArgs e) {
      if (e.Result == WarningDialogResult.OK) {
        startEditing = true;
        this.EnterEditMode();
      }
    }

    /// <summary>
    /// Locks renaming again, so each rename needs the warning to be accepted anew.
    /// </summary>
    private void OnServiceListGridCellExitedEditMode(object sender, CellExitedEditingEventArgs e) {
      startEditing = false;
    }

    private void OnPropertyDialogClosed(object sender, FilePropertyClosedEventArgs e) {
      if (e.IsUpdated) {
        Refresh();
      }
    }

    /// <summary>
    /// Only cells of data rows open the property dialog; other row types are ignored.
    /// </summary>
    private void OnServiceListGridCellDoubleClicked(object sender, CellClickedEventArgs e) {
      Cell cell = e.Cell;
      if (cell.Row.RowType == RowType.DataRow) {
        ShowProperty();
      }
    }

    /// <summary>
    /// A null NewName means no clone is requested.
    /// </summary>
    private void OnCloneNameInputDialogClosed(object sender, CloneNameInputDialogClosedEventArgs e) {
      if (e.NewName != null) {
        this.viewModel.Clone(e.BaseName, e.NewName);
      }
    }

    #region Delete handling

    /// <summary>
    /// Opens the confirm dialog when the count reaches the number of selected rows. If the
    /// selection changes before that, the pending items are dropped.
    /// </summary>
    private void AddToDeleteList(ServiceItem service) {
      // The dialog opens on the add that makes the count equal the current selection size; e.g.
      // with two rows selected, the first add waits and the second shows the dialog.
      this.deleteList.Add(service);
      if (this.deleteList.Count == this.ServiceListGrid.SelectionSettings.SelectedRows.Count) {
        ShowDeleteConfDialog();
      }
    }

    private void ShowDeleteConfDialog() {
      ConfirmDialog confirm = new ConfirmDialog(MyServicesStrings.DeleteConfDialogTitle, GetDeleteConfMessage());
      confirm.Closed += OnDeleteConfDialogClosed;
      confirm.Show(LayoutRoot);
    }

    /// <summary>
    /// Exactly one item puts the service name in the message; any other count uses the plural text
    /// with the number, e.g. 3 is formatted into the multiple message.
    /// </summary>
    private string GetDeleteConfMessage() {
      int deleteCount = deleteList.Count;
      if (deleteCount == 1) {
        ServiceItem service = deleteList[0];
        return String.Format(MyServicesStrings.DeleteConfDialogMessageSingle, service.Name);
      }
      return String.Format(MyServicesStrings.DeleteConfDialogMessageMultiple, deleteCount);
    }

    private void ShowRenameWarningDialog() {
      WarningDialog warning = new WarningDialog(
        MyServicesStrings.RenameWarningDialogTitle,
        MyServicesStrings.RenameWarningDialogSummary,
        MyServicesStrings.RenameWarningDialogMessage);
      warning.Closed += OnWarningDialogClosed;
      warning.Show(LayoutRoot);
    }

    #endregion

    #region Menu Creation

    /// <summary>
    /// Builds the File, Edit and View menus from entries of the command dictionary, with separators
    /// splitting the groups.
    /// </summary>
    private void CreateMenu() {
      FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Delete]));
      FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Rename]));
      FileMenu.Items.Add(new XamMenuSeparator());
      FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.ShowProperty]));
      FileMenu.Items.Add(new XamMenuSeparator());
      FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Close]));

      EditMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Clone]));
      EditMenu.Items.Add(new XamMenuSeparator());
      EditMenu.Items.Add(new CommandMenuItem(commands[CommandKey.SelectAll]));

      ViewMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
    }

    private IEnumerable<object> CreateInRowMenuItems() {
      IList<object> menuItems = new List<object>();
      menuItems.Add(new CommandMenuItem(commands[CommandKey.Clone]));
      menuItems.Add(new XamMenuSeparator());
      menuItems.Add(new CommandMenuItem(commands[CommandKey.Delete]));
      menuItems.Add(new CommandMenuItem(commands[CommandKey.Rename]));
      menuItems.Add(new XamMenuSeparator());
      menuItems.Add(new CommandMenuItem(commands[CommandKey.ShowProperty]));
      return menuItems;
    }

    private IEnumerable<object> CreateOutRowMenuItems() {
      IList<object> menuItems = new List<object>();
      menuItems.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
      return menuItems;
    }

    #endregion

  }

}
