/*
 * Shows the user's projects in a grid and turns menu, task-panel and grid actions into dialogs and
 * calls on the view model. The constructor wires the view model's events, binds the layout to it,
 * fills the task panel and menus from one command dictionary, and gives the grid separate context
 * menus for server project rows, local-only rows and the area outside rows. Most commands act on
 * the last selected row. Delete gathers projects into a shared list and confirms them with one
 * dialog. Dialog results arrive through Closed handlers, which resynchronize the view model when
 * something changed.
 */
namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects;
  using Sollador.DataSpider.WebStudio.Views.Controls;
  using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
  using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
  using Sollador.DataSpider.WebStudio.Views.Designer;
  using Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Download;
  using Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Property;
  using Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Tag;
  using Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Upload;
  using Sollador.DataSpider.WebStudio.Views.Util;
  using Infragistics.Controls.Grids;
  using Infragistics.Controls.Menus;

  public partial class MyProjects : UserControl, IMyProjects
  {
    /// <summary>
    /// Projects waiting for delete confirmation. AddToDeleteList fills it from Delete or
    /// OnRowDeleting. GetDeleteConfMessage and OnDeleteConfDialogClosed read it, and it is cleared
    /// whenever the confirm dialog closes.
    /// </summary>
    private readonly List<ProjectItem> deleteList = new List<ProjectItem>();

    private readonly MyProjectsViewModel viewModel;

    /// <summary>
    /// Every menu item and the task panel are built from entries of this dictionary.
    /// SetCommandsEnabled and OnIsPasteEnabledChanged switch those entries' IsEnabled.
    /// </summary>
    private readonly CommandDictionary commands;

    public MyProjects()
    {
      this.InitializeComponent();

      this.viewModel = new MyProjectsViewModel(Studio.StudioContext, Studio.StudioContext.LoginUser);
      this.commands = new CommandDictionary(this);

      // Subscribed right after the view model is created, so delete refusals and paste-state
      // changes reach this control from the start.
      this.viewModel.DeleteNotPermitted += this.OnDeleteNotPermitted;
      this.viewModel.IsPasteEnabledChanged += this.OnIsPasteEnabledChanged;

      this.LayoutRoot.DataContext = this.viewModel;

      this.TaskPanel.Initialize(MyProjectsStrings.Title, this.commands);
      this.TaskPanel.HelpPath = HelpUtil.MyProjectsPath;

      // Must follow the creation of commands, since every menu builder reads this.commands.
      this.CreateMenu();

      XamGridUtil.AddMouseButtonRowSelectionHandler(this.ProjectListGrid);
      // Three item lists go to the grid. The delegate returns true for rows whose ProjectItem is
      // not local-only, and XamGridUtil uses it to tell server rows from local-only rows.
      XamGridUtil.SetContextMenu(this.ProjectListGrid,
        this.CreateServerProjectRowMenuItems(), this.CreateLocalOnlyProjectRowMenuItems(), this.CreateOutRowMenuItems(),
        delegate(object rowData) { return !((ProjectItem)rowData).IsLocalOnlyProject; });
    }

    public void Open()
    {
      // Does nothing when no row is selected; otherwise opens the last selected row.
      if (ProjectListGrid.SelectionSettings.SelectedRows.Count > 0)
      {
        var row = ProjectListGrid.SelectionSettings.SelectedRows[ProjectListGrid.SelectionSettings.SelectedRows.Count - 1];
        this.Open((ProjectItem)row.Data);
      }
    }

    public void CreateProject()
    {
      DesignerProxy.ShowCreateNewProjectDialog(Studio.StudioContext);
    }

    /// <summary>
    /// Every selected row goes through AddToDeleteList. The confirm dialog appears only once the
    /// list count reaches the selection count, after the last row is added.
    /// </summary>
    public void Delete()
    {
      foreach (var row in ProjectListGrid.SelectionSettings.SelectedRows)
      {
        var project = (ProjectItem)row.Data;
        AddToDeleteList(project);
      }
    }

    public void EnterEditMode()
    {
      if (ProjectListGrid.SelectionSettings.SelectedRows.Count > 0)
      {
        var row = ProjectListGrid.SelectionSettings.SelectedRows[ProjectListGrid.SelectionSettings.SelectedRows.Count - 1];
        // Starts editing the Name cell. OnCellEnteringEditMode cancels this for local-only
        // projects.
        ProjectListGrid.EnterEditMode(row.Cells["Name"]);
      }
    }

    public void ShareProject()
    {
      this.ShowPropertyDialog(PropertyTabSelection.Sharing);
    }

    public void ConfigTag()
    {
      if (ProjectListGrid.SelectionSettings.SelectedRows.Count > 0)
      {
        var row = ProjectListGrid.SelectionSettings.SelectedRows[ProjectListGrid.SelectionSettings.SelectedRows.Count - 1];
        var project = (ProjectItem)row.Data;

        // Titled with the project's name, and held at no smaller than 450 by 400.
        var dialog = new WizardDialog(string.Format(MyProjectsStrings.ConfigTagDialogTitle, project.Name))
        {
          Width = 450,
          Height = 400,
          MinWidth = 450,
          MinHeight = 400
        };
        // The tag page works on the project's repository path and shares the dialog's button
        // model.
        dialog.Append(new TagConfigPage(new TagConfigViewModel(project.RepositoryPath, dialog.ButtonModel)));
        dialog.Closed += this.OnTagConfigDialogClosed;
        dialog.Show(this.LayoutRoot);
      }
    }

    public void Download()
    {
      if (this.ProjectListGrid.SelectionSettings.SelectedRows.Count > 0)
      {
        var row = this.ProjectListGrid.SelectionSettings.SelectedRows[this.ProjectListGrid.SelectionSettings.SelectedRows.Count - 1];
        var project = (ProjectItem)row.Data;

        // The file system service comes from the studio context and is passed with the repository
        // path to the download dialog.
        var service = Studio.StudioContext.GetService<Sollador.DataSpider.WebStudio.Services.IFileSystemService>();
        ProjectDownloadUtil.ShowDialog(service, this.LayoutRoot, project.RepositoryPath);
      }
    }

    public void Upload()
    {
      // The tab and view model stay locked while the upload dialog is open. Both callbacks unlock
      // them, and the first also resynchronizes with the server before unlocking.
      this.Lock(true);

      ProjectUploadUtil.ShowDialog(this.LayoutRoot, () =>
      {
        this.viewModel.SynchronizeWithServer();
        this.Lock(false);
      }, () => this.Lock(false));
    }

    public void ShowProperty()
    {
      this.ShowPropertyDialog(PropertyTabSelection.General);
    }

    public void Close()
    {
      Studio.Instance.CloseContentTab(this);
    }

    public void Copy()
    {
      if (this.ProjectListGrid.SelectionSettings.SelectedRows.Count > 0)
      {
        var projects = new List<ProjectItem>();

        foreach (var row in ProjectListGrid.SelectionSettings.SelectedRows)
        {
          ProjectItem project = (ProjectItem)row.Data;
          // Local-only projects are left out, so selecting only local-only rows passes an empty
          // array to IntoClipboard.
          if (!project.IsLocalOnlyProject)
          {
            projects.Add((ProjectItem)row.Data);
          }
        }

        this.viewModel.IntoClipboard(projects.ToArray());
      }
    }

    public void Paste()
    {
      // Paste hands off to the view model's Copy. Whether the Paste command is enabled follows the
      // view model's IsPasteEnabled through OnIsPasteEnabledChanged.
      this.viewModel.Copy();
    }

    public void SelectAll()
    {
      // Adds every grid row to the selection one at a time.
      foreach (var row in ProjectListGrid.Rows)
      {
        ProjectListGrid.SelectionSettings.SelectedRows.Add(row);
      }
    }

    public void Refresh()
    {
      this.viewModel.SynchronizeWithServer();
    }

    public void GenerateDocument()
    {
      MessageBox.Show("Not implemented yet...");
    }

    public void UpdatePspDataFlow(bool enablePspDataFlow)
    {
      // With no selection, no dialog opens. The flag travels in the dialog's Tag to
      // OnPspDataFlowConfDialogClosed.
      if (this.ProjectListGrid.SelectionSettings.SelectedRows.Count > 0)
      {
        this.ShowPspDataFlowConfDialog(enablePspDataFlow);
      }
    }

    /// <summary>
    /// True only when a repository is available and the license type is not Standalone. It decides
    /// whether sharing entries appear in the menus, and whether SetCommandsEnabled touches
    /// ShareProject.
    /// </summary>
    public bool AllowShareProject
    {
      get { return Studio.StudioContext.IsRepositoryAvailable && Models.License.LicenseInfo.Type != Models.License.LicensePackageType.Standalone; }
    }

    private void OnIsPasteEnabledChanged(object sender, EventArgs e)
    {
      this.commands[CommandKey.Paste].IsEnabled = this.viewModel.IsPasteEnabled;
    }

    private void OnDeleteNotPermitted(object sender, DeleteNotPermittedEventArgs e)
    {
      // Summary naming the project, a blank line, then the general explanation.
      var message = string.Format(MyProjectsStrings.DeleteNotPermittedSummary, e.Project.Name) +
        "\n\n" + MyProjectsStrings.DeleteNotPermittedMessage;

      var dialog = new ErrorDialog(MyProjectsStrings.DeleteDialogTitle, message);
      dialog.ShowError();
    }

    private void OnSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
    {
      // The detail pane shows the first newly selected item, or null when the new selection is
      // empty.
      ProjectItem item = e.NewSelectedItems.Count == 0 ? null : ((ProjectItem)e.NewSelectedItems[0].Data);
      TaskPanel.ShowDetail(item);

      this.SetCommandsEnabled();
    }

    private void OnRowDeleting(object sender, CancellableRowEventArgs e)
    {
      var project = (ProjectItem)e.Row.Data;
      // The grid's own row removal is cancelled, so deletion always goes through the confirm
      // dialog and the view model.
      e.Cancel = true;
      AddToDeleteList(project);
    }

    private void OnCellDoubleClicked(object sender, CellClickedEventArgs e)
    {
      Cell cell = e.Cell;

      // Only data rows open a project; double clicks on other row types are ignored.
      if (cell.Row.RowType == RowType.DataRow)
      {
        ProjectItem project = (ProjectItem)cell.Row.Data;
        this.Open(project);
      }
    }

    private void OnCellEnteringEditMode(object sender, BeginEditingCellEventArgs e)
    {
      if (e.Cell.Row.RowType == RowType.DataRow)
      {
        var project = (ProjectItem)e.Cell.Row.Data;
        if (project.IsLocalOnlyProject)
        {
          // Local-only projects cannot be renamed in place.
          e.Cancel = true;
        }
      }
    }

    private void OnDeleteConfDialogClosed(object sender, ConfirmDialogResult e)
    {
      if (e.Option == ConfirmDialogOption.Yes)
      {
        // Snapshot taken before the list is cleared below, so the view model gets its own array.
        var projects = this.deleteList.ToArray();
        this.viewModel.Delete(projects);
      }

      // Cleared on every answer, so the next delete starts from an empty list.
      this.deleteList.Clear();
    }

    private void OnPspDataFlowConfDialogClosed(object sender, ConfirmDialogResult e)
    {
      if (e.Option != ConfirmDialogOption.Yes)
      {
        return;
      }

      // Tag was set to the requested flag in ShowPspDataFlowConfDialog.
      var enablePspDataFlow = (bool)((ConfirmDialog)sender).Tag;
      var paths = new List<string>();

      // The selection is read when the dialog closes, so any rows selected while it was open are
      // the ones updated.
      foreach (var row in this.ProjectListGrid.SelectionSettings.SelectedRows)
      {
        var project = (ProjectItem)row.Data;
        paths.Add(project.RepositoryPath);
      }

      DesignerProxy.EnablePspDataFlow(Studio.StudioContext, paths.ToArray(), enablePspDataFlow);
    }

    private void OnProjectPropertyDialogClosed(object sender, ProjectPropertyDialogClosedEventArgs e)
    {
      // Resynchronizes only when the user confirmed with OK and the dialog reports an update.
      if (e.Result == ProjectPropertyDialogResult.OK && e.IsUpdated)
      {
        this.viewModel.SynchronizeWithManager();
      }
    }

    private void OnTagConfigDialogClosed(object sender, WizardDialogEventArgs e)
    {
      if (e.Result == WizardDialogResult.Finish)
      {
        this.viewModel.SynchronizeWithManager();
      }
    }

    private void OnUploadConfDialogClosed(object sender, ConfirmDialogResult e)
    {
      if (e.Option == ConfirmDialogOption.Yes)
      {
        var dialog = (ConfirmDialog)sender;
        // Tag holds the local-only project set in Open.
        var project = (ProjectItem)dialog.Tag;

        // Passes SynchronizeWithServer as the callback for the upload.
        ProjectUploadUtil.ShowLocalProjectUploadDialog(this.LayoutRoot, project.RepositoryPath, this.viewModel.SynchronizeWithServer);
      }
    }

    /// <summary>
    /// A local-only project is not opened in the designer; the user is asked about uploading it
    /// first. Any other project opens by its repository path.
    /// </summary>
    private void Open(ProjectItem project)
    {
      if (project.IsLocalOnlyProject)
      {
        var dialog = new ConfirmDialog(MyProjectsStrings.LocalProjectUploadDialogTitle, MyProjectsStrings.LocalProjectUploadDialogSummary, MyProjectsStrings.LocalProjectUploadDialogMessage);
        dialog.Tag = project;
        dialog.Closed += this.OnUploadConfDialogClosed;
        dialog.Show(this.LayoutRoot);
      }
      else
      {
        this.OpenDesigner(project.RepositoryPath);
      }
    }

    private void OpenDesigner(string repositoryPath)
    {
      Studio.Instance.OpenDesigner(repositoryPath);
    }

    private void AddToDeleteList(ProjectItem project)
    {
      this.deleteList.Add(project);
      // Example: with two rows selected, the first add gives count 1 against 2, and the second
      // gives 2 against 2 and shows the dialog. This keeps the prompt to one, whether rows arrive
      // from Delete or one by one from OnRowDeleting.
      if (this.deleteList.Count == this.ProjectListGrid.SelectionSettings.SelectedRows.Count)
      {
        this.ShowDeleteConfDialog();
      }
    }

    private void ShowDeleteConfDialog()
    {
      var dialog = new ConfirmDialog(MyProjectsStrings.DeleteDialogTitle, this.GetDeleteConfMessage());
      dialog.Closed += this.OnDeleteConfDialogClosed;
      dialog.Show(this.LayoutRoot);
    }

    private string GetDeleteConfMessage()
    {
      var count = this.deleteList.Count;

      // One project is named in the message; any other count uses the multiple form with the
      // number.
      if (count == 1)
      {
        var project = this.deleteList[0];
        return string.Format(MyProjectsStrings.DeleteConfMessageSingle, project.Name);
      }
      else
      {
        return string.Format(MyProjectsStrings.DeleteConfMessageMultiple, count);
      }
    }

    private void ShowPspDataFlowConfDialog(bool enablePspDataFlow)
    {
      var dialog = new ConfirmDialog(MyProjectsStrings.PspDataFlowDialogTitle, this.GetPspDataFlowConfMessage(enablePspDataFlow));
      dialog.Closed += this.OnPspDataFlowConfDialogClosed;
      dialog.Tag = enablePspDataFlow;
      dialog.Show(this.LayoutRoot);
    }

    /// <summary>
    /// Picks one of four messages: single or multiple selection, each with enable or disable. A
    /// single selection is named by its only row's project.
    /// </summary>
    private string GetPspDataFlowConfMessage(bool enablesPspDataFlow)
    {
      var count = this.ProjectListGrid.SelectionSettings.SelectedRows.Count;

      if (count == 1)
      {
        var row = this.ProjectListGrid.SelectionSettings.SelectedRows[0];
        var projectName = ((ProjectItem)row.Data).Name;

        if (!enablesPspDataFlow)
        {
          return string.Format(MyProjectsStrings.DisablePspDataFlowMessageSingle, projectName);
        }
        else
        {
          return string.Format(MyProjectsStrings.EnablePspDataFlowMessageSingle, projectName);
        }
      }
      else
      {
        if (!enablesPspDataFlow)
        {
          return string.Format(MyProjectsStrings.DisablePspDataFlowMessageMultiple, count);
        }
        else
        {
          return string.Format(MyProjectsStrings.EnablePspDataFlowMessageMultiple, count);
        }
      }
    }

    private void ShowPropertyDialog(PropertyTabSelection tabSelection)
    {
      if (this.ProjectListGrid.SelectionSettings.SelectedRows.Count > 0)
      {
        var row = this.ProjectListGrid.SelectionSettings.SelectedRows[this.ProjectListGrid.SelectionSettings.SelectedRows.Count - 1];
        var project = (ProjectItem)row.Data;

        var dialog = new ProjectPropertyDialog(project.ProjectMetaData, tabSelection);
        dialog.Closed += this.OnProjectPropertyDialogClosed;
        dialog.Show(this.LayoutRoot);
      }
    }

    private void SetCommandsEnabled()
    {
      // With no selection nothing changes, so commands keep their previous state.
      if (this.ProjectListGrid.SelectionSettings.SelectedRows.Count > 0)
      {
        var row = this.ProjectListGrid.SelectionSettings.SelectedRows[this.ProjectListGrid.SelectionSettings.SelectedRows.Count - 1];
        var project = (ProjectItem)row.Data;
        // Example: a local-only last row disables Copy, ConfigTag, Rename, Download and
        // ShowProperty, and ShareProject too when sharing is allowed.
        var isLocalOnlyProject = project.IsLocalOnlyProject;

        this.commands[CommandKey.Copy].IsEnabled = !isLocalOnlyProject;
        if (this.AllowShareProject)
        {
          // ShareProject is left alone when sharing is not allowed.
          this.commands[CommandKey.ShareProject].IsEnabled = !isLocalOnlyProject;
        }
        this.commands[CommandKey.ConfigTag].IsEnabled = !isLocalOnlyProject;
        this.commands[CommandKey.Rename].IsEnabled = !isLocalOnlyProject;
        this.commands[CommandKey.Download].IsEnabled = !isLocalOnlyProject;
        this.commands[CommandKey.ShowProperty].IsEnabled = !isLocalOnlyProject;
      }
    }

    /// <summary>
    /// The same flag goes to this view's tab header and the view model, so both lock and unlock
    /// together.
    /// </summary>
    private void Lock(bool enabled)
    {
      var tabHeader = Studio.Instance.GetImageTabFor(typeof(MyProjects));
      tabHeader.IsLocked = enabled;
      this.viewModel.IsLocked = enabled;
    }

    private void CreateMenu()
    {
      this.CreateFileMenu();
      this.CreateEditMenu();
      this.ViewMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Refresh]));
      this.ToolsMenu.Items.Add(this.CreatePspDataFlowMenu());
    }

    private void CreateFileMenu()
    {
      this.FileMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Open]));
      this.FileMenu.Items.Add(new XamMenuSeparator());
      this.FileMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.CreateProject]));
      this.FileMenu.Items.Add(new XamMenuSeparator());
      this.FileMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Delete]));
      this.FileMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Rename]));
      this.FileMenu.Items.Add(new XamMenuSeparator());

      // Share items appear only when AllowShareProject is true, and tag configuration only when
      // team development is enabled. The separators follow the same conditions.
      if (this.AllowShareProject)
      {
        this.FileMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.ShareProject]));
        this.FileMenu.Items.Add(new XamMenuSeparator());
      }

      if (Studio.StudioContext.IsTeamDevelopmentEnabled)
      {
        this.FileMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.ConfigTag]));
        this.FileMenu.Items.Add(new XamMenuSeparator());
      }

      this.FileMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Download]));
      this.FileMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Upload]));
      this.FileMenu.Items.Add(new XamMenuSeparator());
      this.FileMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.ShowProperty]));
      this.FileMenu.Items.Add(new XamMenuSeparator());
      this.FileMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Close]));
    }

    private void CreateEditMenu()
    {
      this.EditMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Copy]));
      this.EditMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Paste]));
      this.EditMenu.Items.Add(new XamMenuSeparator());
      this.EditMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.SelectAll]));
    }

    /// <summary>
    /// Builds a new submenu on each call, so the Tools menu and the server-row context menu each
    /// get their own instance.
    /// </summary>
    private XamMenuItem CreatePspDataFlowMenu()
    {
      XamMenuItem menu;

      menu = new XamMenuItem() { Header = MyProjectsStrings.MenuPspDataFlow };
      menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.EnablePspDataFlow]));
      menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.DisablePspDataFlow]));

      return menu;
    }

    /// <summary>
    /// The full set of project actions for rows that exist on the server, with the same share and
    /// team-development conditions as the File menu.
    /// </summary>
    private IEnumerable<object> CreateServerProjectRowMenuItems()
    {
      var items = new List<object>();

      items.Add(new CommandMenuItem(this.commands[CommandKey.Open]));
      items.Add(new XamMenuSeparator());
      items.Add(new CommandMenuItem(this.commands[CommandKey.Copy]));
      items.Add(new XamMenuSeparator());

      if (this.AllowShareProject)
      {
        items.Add(new CommandMenuItem(this.commands[CommandKey.ShareProject]));
        items.Add(new XamMenuSeparator());
      }

      if (Studio.StudioContext.IsTeamDevelopmentEnabled)
      {
        items.Add(new CommandMenuItem(this.commands[CommandKey.ConfigTag]));
        items.Add(new XamMenuSeparator());
      }

      items.Add(new CommandMenuItem(this.commands[CommandKey.Delete]));
      items.Add(new CommandMenuItem(this.commands[CommandKey.Rename]));
      items.Add(new XamMenuSeparator());
      items.Add(new CommandMenuItem(this.commands[CommandKey.Download]));
      items.Add(new XamMenuSeparator());
      items.Add(this.CreatePspDataFlowMenu());
      items.Add(new XamMenuSeparator());
      items.Add(new CommandMenuItem(this.commands[CommandKey.ShowProperty]));

      return items;
    }

    /// <summary>
    /// Local-only rows offer only Open and Delete.
    /// </summary>
    private IEnumerable<object> CreateLocalOnlyProjectRowMenuItems()
    {
      var items = new List<object>();

      items.Add(new CommandMenuItem(this.commands[CommandKey.Open]));
      items.Add(new XamMenuSeparator());
      items.Add(new CommandMenuItem(this.commands[CommandKey.Delete]));

      return items;
    }

    /// <summary>
    /// Shown outside any row, so it holds only actions that need no selected project.
    /// </summary>
    private IEnumerable<object> CreateOutRowMenuItems()
    {
      var items = new List<object>();

      items.Add(new CommandMenuItem(this.commands[CommandKey.Refresh]));
      items.Add(new XamMenuSeparator());
      items.Add(new CommandMenuItem(this.commands[CommandKey.Paste]));
      items.Add(new XamMenuSeparator());
      items.Add(new CommandMenuItem(this.commands[CommandKey.CreateProject]));
      items.Add(new XamMenuSeparator());
      items.Add(new CommandMenuItem(this.commands[CommandKey.Upload]));

      return items;
    }
  }
}
