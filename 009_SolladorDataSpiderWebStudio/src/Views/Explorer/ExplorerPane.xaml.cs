/*
 * Runs a file explorer pane with a directory tree, a file grid and menus, and forwards most work
 * to an ExplorerViewModel. selectionList holds the entries that commands act on. It is refilled
 * from the grid's selected rows or from the focused tree directory, and Open, Download, Rename and
 * ShowProperty use its last entry. View model events push new files and selection changes back
 * into the grid. Delete and cut-paste go through confirm dialogs: deletes build up in deleteList
 * until it matches the selection, and overwrite conflicts are asked about one dialog at a time
 * from a queue before the approved entries are handed back to the view model.
 */
#region Using
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Infragistics.Controls.Menus;
using Infragistics.DragDrop;
using Sollador.DataSpider.WebStudio.Models.Util;
using Sollador.DataSpider.WebStudio.Resources.Explorer;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Files;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Explorer.Editor;
using Sollador.DataSpider.WebStudio.Views.Explorer.Property;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Infragistics.Controls.Grids;
using Infragistics.Collections;
#endregion

namespace Sollador.DataSpider.WebStudio.Views.Explorer
{
    public partial class ExplorerPane : UserControl, IExplorer
    {
        /// <summary>
        /// Holds directory and clipboard state and is the DataContext of LayoutRoot, so XAML
        /// bindings and the handlers below share one instance.
        /// </summary>
        private readonly ExplorerViewModel viewModel;
        /// <summary>
        /// Entries that the commands act on. Grid row selection or tree focus replaces its whole
        /// content, and several commands read only its last element.
        /// </summary>
        private readonly SelectionList selectionList;
        /// <summary>
        /// Commands are looked up by CommandKey when the menus are built and when their IsEnabled
        /// is switched, so this must exist before CreateMenu runs.
        /// </summary>
        private readonly CommandDictionary commands;

        // ExplorerPane is the parent of Editor Control
        readonly TextEditorManager textEditorManager;
        /// <summary>
        /// In this pane it is used only to download the selected entry.
        /// </summary>
        private readonly IFileSystemService fileSystemService;
        /// <summary>
        /// Built once and shared by every tree item that gets a right-click menu.
        /// </summary>
        private readonly XamContextMenu treeContextMenu;

        /// <summary>
        /// Entries waiting for delete confirmation. It is cleared after the dialog closes, whatever
        /// the answer.
        /// </summary>
        private readonly List<IEntry> deleteList = new List<IEntry>();

        #region Event handling fields
        // Queue to handle overwrite confirmation for each of existing files
        private Queue<IEntry> overwriteFileQueue;
        // File that is confirmed to overwrite by user
        private IEntry overwriteFile;
        // List of containing approved files to overwrite
        private readonly List<IEntry> overwriteApprovedList = new List<IEntry>();

        #endregion

        /// <summary>
        /// Order matters: InitializeComponent creates ViewPane, FileListGrid and the menus that
        /// later lines use, and commands must exist before any menu is built.
        /// </summary>
        public ExplorerPane()
        {
            InitializeComponent();

            // Create ViewModel
            viewModel = new ExplorerViewModel();

            // Create SelectionList all items or focused items are stored in
            selectionList = new SelectionList();

            // Create CommandDictionary that manages all commands
            commands = new CommandDictionary(this);

            // TextEditorManager manages only one editor which is opened
            textEditorManager = new TextEditorManager(ViewPane, TextEditorMinimizeArea);

            // As view sets this, it can get view model
            viewModel.FileCreated += OnFileCreated;
            viewModel.FileSelectionChanged += OnFileSelectionChanged;
            viewModel.IsPasteEnabledChanged += OnIsPasteEnabledChanged;
            // Each selection change re-checks whether Download may be enabled.
            selectionList.SelectionChanged += OnSelectionChanged;

            // The service is fetched from the shared studio context, not created here.
            fileSystemService = Studio.StudioContext.GetService<IFileSystemService>();

            LayoutRoot.DataContext = viewModel;

            // Both menu builders index commands, so they come after the CommandDictionary is
            // created.
            CreateMenu();
            treeContextMenu = CreateTreeContextMenu();

            // Set row selection handler to each of row coming from XamGridUtil
            XamGridUtil.AddMouseButtonRowSelectionHandler(FileListGrid);

            // Two item sets are passed: item commands such as Open, Cut and Delete, and pane
            // commands such as Refresh, Paste, New and Upload.
            XamGridUtil.SetContextMenu(FileListGrid, CreateInRowMenuItems(), CreateOutRowMenuItems());
        }

        #region Public methods delegated by CommandDictionary

        /// <summary>
        /// Opens only the last selected entry, and only when it is a FileListItem; a DirectoryModel
        /// that came from tree focus is ignored here.
        /// </summary>
        public void Open()
        {
            if (selectionList.Count > 0)
            {
                var last = selectionList[selectionList.Count - 1] as FileListItem;
                if (last != null)
                {
                    Open(last);
                }
            }
        }

        /// <summary>
        /// A single tree directory is renamed inline through IsEditing. Otherwise the last
        /// FileListItem gets its Name cell edited, but only if its row is among the grid's selected
        /// rows.
        /// </summary>
        public void EnterEditMode()
        {
            // Directory rename
            if (selectionList.Count == 1 && selectionList[0] is DirectoryModel)
            {
                var current = (DirectoryModel)selectionList[0];
                current.IsEditing = true;
            }
                // FileListItem rename
            else if (selectionList.Count > 0 && selectionList[selectionList.Count - 1] is FileListItem)
            {
                var current = (FileListItem)selectionList[selectionList.Count - 1];

                foreach (var row in FileListGrid.SelectionSettings.SelectedRows)
                {
                    if (row.Data == current)
                    {
                        FileListGrid.EnterEditMode(row.Cells["Name"]);
                    }
                }
            }
        }

        public void CreateDirectory()
        {
            viewModel.CreateDirectory();
        }

        public void CreateTextFile()
        {
            // The argument is the extension of the new file; CreateXmlFile passes "xml" the same
            // way.
            viewModel.CreateFile("txt");
        }

        public void CreateXmlFile()
        {
            viewModel.CreateFile("xml");
        }

        /// <summary>
        /// Each entry is queued through AddToDeleteList, which opens the confirm dialog once
        /// deleteList matches the selection count. With three entries selected, the dialog appears
        /// after the third add; with none selected, nothing happens.
        /// </summary>
        public void Delete()
        {
            // For handling ObservableCollection
            foreach (var selected in selectionList.ToArray())
            {
                AddToDeleteList(selected);
            }
        }

        public void Lock()
        {
            // A snapshot array is passed, so later selection changes don't alter what gets locked;
            // Unlock does the same.
            viewModel.Lock(selectionList.ToArray());
        }

        public void Unlock()
        {
            viewModel.Unlock(selectionList.ToArray());
        }

        /// <summary>
        /// A directory is offered as a zip download and a file with the all-files filter, based on
        /// the last selected entry.
        /// </summary>
        public void Download()
        {
            if (selectionList.Count > 0)
            {
                var filters = selectionList[selectionList.Count - 1].IsDirectory ? Filter.ZipFiles : Filter.AllFiles;
                DownloadUtil.Download(fileSystemService, selectionList[selectionList.Count - 1].Path, null, new[] { filters });
            }
        }

        public void Upload()
        {
            // The directory is captured at the start so the completion callback can tell whether
            // the user has navigated away in the meantime.
            IEntry currentDir = viewModel.TreeModel.CurrentDirectory;

            UploadUtil.Upload(currentDir.Path, () => {
                                // The listing is refreshed only if the same directory is still
                                // shown, so an upload that finishes later doesn't reload another
                                // folder.
                                if (viewModel.TreeModel.CurrentDirectory.Path == currentDir.Path)
                                {
                                    viewModel.Refresh();
                                }
            }, new Filter[]{});
        }

        /// <summary>
        /// Shows properties of the last selected entry, or of the current directory when nothing is
        /// selected.
        /// </summary>
        public void ShowProperty()
        {
            if (selectionList.Count > 0)
            {
                string path = selectionList[selectionList.Count - 1].Path;
                ShowPropertyDialog(path);
            }
            else
            {
                // Show property for current directory
                string path = viewModel.TreeModel.CurrentDirectory.Path;
                ShowPropertyDialog(path);
            }
        }

        public void Close()
        {
            Studio.Instance.CloseContentTab(this);
        }

        public void Cut()
        {
            // Only records the entries and the Cut option in the view model; nothing moves until
            // Paste.
            viewModel.IntoClipboard(selectionList.ToArray(), PasteOption.Cut);
        }

        public void Copy()
        {
            viewModel.IntoClipboard(selectionList.ToArray(), PasteOption.Copy);
        }

        /// <summary>
        /// A copy pastes at once with no conflict check. A cut with no conflicts calls Cut(null).
        /// Otherwise the conflicting entries are queued and a chain of overwrite dialogs starts,
        /// for example three conflicts give up to three dialogs.
        /// </summary>
        public void Paste()
        {
            if (viewModel.PasteOption == PasteOption.Copy)
            {
                viewModel.Copy();
                return;
            }

            // Check if any file conflict occurs
            ICollection<IEntry> overwriteFiles = viewModel.OverwriteFiles;
            if (overwriteFiles.Count == 0)
            {
                viewModel.Cut(null);
                return;
            }

            // A new queue replaces any earlier one, so each paste starts its own confirmation
            // round.
            overwriteFileQueue = new Queue<IEntry>(overwriteFiles);

            // Show overwrite confirm dialog for each of files
            ShowOverwriteConfDialog();
        }

        public void SelectAll()
        {
            viewModel.SelectAll();
        }

        public void Refresh()
        {
            viewModel.Refresh();
        }

        public void Mount()
        {
            Studio.Instance.OpenControlPanel(ControlPanel.ToolKey.Mount, null);
        }

        public void ShowHelp()
        {
            HelpUtil.ShowHelp(HelpUtil.ExplorerPath);
        }

        #endregion

        #region Event handlers of ViewModel

        private void OnIsPasteEnabledChanged(object sender, EventArgs e)
        {
            // Keeps the Paste command in step with the view model's clipboard state.
            commands[CommandKey.Paste].IsEnabled = viewModel.IsPasteEnabled;
        }

        /// <summary>
        /// Activates and edits the Name cell of the new entry so it can be named right away. This
        /// relies on the grid already holding a row for e.Path.
        /// </summary>
        private void OnFileCreated(object sender, FileCreatedEventArgs e)
        {
            Row row = GetRowFor(e.Path);
            row.Cells["Name"].IsActive = true;
            FileListGrid.EnterEditMode(row, row.Cells["Name"]);
        }

        /// <summary>
        /// Mirrors a view model selection change into the grid's SelectedRows. The Contains checks
        /// stop a row from being added twice or removed when it is absent.
        /// </summary>
        private void OnFileSelectionChanged(object sender, FileSelectionChangedEventArgs e)
        {
            Row row = GetRowFor(e.Path);

            SelectedRowsCollection rows = FileListGrid.SelectionSettings.SelectedRows;
            if (e.IsSelected)
            {
                if (!rows.Contains(row))
                {
                    rows.Add(row);
                }
            }
            else
            {
                if (rows.Contains(row))
                {
                    rows.Remove(row);
                }
            }
        }
        #endregion

        #region Event handlers of View

        /// <summary>
        /// Only the first entry is compared with the root, tmp and relay server directories. With
        /// an empty selection, Download keeps its previous state.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            if (selectionList.Count > 0)
            {
                string path = selectionList[0].Path;
                if (path == FilePath.RootDir || path == FilePath.TmpDir || path == FilePath.RelayServerDir)
                {
                    // Disable download if any non-download targets are selected.
                    commands[CommandKey.Download].IsEnabled = false;
                }
                else
                {
                    // Enable download
                    commands[CommandKey.Download].IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// A new tree selection reloads the file grid for that directory.
        /// </summary>
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var selectedItem = (DirectoryModel)DirectoryTreeView.SelectedItem;
            viewModel.LoadFilesFor(selectedItem);
        }

        /// <summary>
        /// Only data rows are opened, so double clicks on other row types are ignored.
        /// </summary>
        private void OnCellDoubleClicked(object sender, CellClickedEventArgs e)
        {
            Cell cell = e.Cell;
            if (cell.Row.RowType == RowType.DataRow)
            {
                var file = (FileListItem)cell.Row.Data;
                Open(file);
            }
        }

        private void OnToolBarDirectoryDropDownClosed(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            // An empty toolbar text leaves the current directory as it is.
            if (!String.IsNullOrEmpty(ToolBar.Text))
            {
                viewModel.ChangeDirectory(ToolBar.Text);
            }
        }

        private void OnToolBarUpButtonClick(object sender, RoutedEventArgs e)
        {
            viewModel.ChangeToParentDirectory();
        }

        private void OnToolBarNewButtonClick(object sender, RoutedEventArgs e)
        {
            CreateDirectory();
        }

        /// <summary>
        /// The grid's own row removal is cancelled so the row goes through the confirm dialog and
        /// the view model instead.
        /// </summary>
        private void OnRowDeleting(object sender, CancellableRowEventArgs e)
        {
            var file = (FileListItem)e.Row.Data;

            e.Cancel = true;
            AddToDeleteList(file);
        }

        #endregion

        #region Event handlers of Confirm dialog

        /// <summary>
        /// On Yes, a snapshot of deleteList is deleted and the selection cleared. deleteList is
        /// always emptied so the next Delete starts a fresh count.
        /// </summary>
        private void OnDeleteConfDialogClosed(object sender, ConfirmDialogResult e)
        {
            if (e.Option == ConfirmDialogOption.Yes)
            {
                var deleteFiles = deleteList.ToArray();
                viewModel.Delete(deleteFiles);

                selectionList.Clear();
            }
            deleteList.Clear();
        }

        /// <summary>
        /// Cancel drops the whole paste and resets the approvals and the queue. Yes approves the
        /// current entry, YesAll approves it and every entry still queued, and No skips it. For
        /// conflicts A, B and C answered Yes, No, Yes, Cut receives A and C.
        /// </summary>
        private void OnOverwriteConfDialogClosed(object sender, ConfirmDialogResult e)
        {
            if (e.Option == ConfirmDialogOption.Cancel)
            {
                // Cancel the whole of copy/cut and paste operation.
                viewModel.CancelCut();
                overwriteApprovedList.Clear();
                overwriteFileQueue.Clear();
                return;
            }

            switch (e.Option)
            {
                case ConfirmDialogOption.Yes:
                    overwriteApprovedList.Add(overwriteFile);
                    break;
                case ConfirmDialogOption.YesAll:
                    // Remains of overwrite conf gets approved all
                    overwriteApprovedList.Add(overwriteFile);
                    overwriteApprovedList.AddRange(overwriteFileQueue);
                    overwriteFileQueue.Clear();
                    break;
                case ConfirmDialogOption.No:
                    break;
            }

            // Once the queue is empty the approved entries are cut in one call; otherwise the next
            // entry's dialog is shown.
            if (overwriteFileQueue.Count == 0)
            {
                viewModel.Cut(overwriteApprovedList.ToArray());
                overwriteApprovedList.Clear();
             }
            else
            {
                // Show consecutive dialogs for files to overwrite
                ShowOverwriteConfDialog();
            }
        }

        private void OnPropertyDialogClosed(object sender, FilePropertyClosedEventArgs e)
        {
            // Reloads the listing only when the dialog reports that something changed.
            if (e.IsUpdated)
            {
                Refresh();
            }
        }

        #endregion

        #region XamGrid event handlers
        /// <summary>
        /// With at least one row selected, selectionList is rebuilt in grid row order and every
        /// row's IsSelected is synced. So the last entry is the lowest selected row, not the last
        /// one clicked. An empty selection changes nothing here.
        /// </summary>
        private void OnSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            SelectedRowsCollection selectedRows = FileListGrid.SelectionSettings.SelectedRows;
            if (selectedRows.Count > 0)
            {
                selectionList.Clear();
                foreach (var row in FileListGrid.Rows)
                {
                    var dataRow = (FileListItem)row.Data;
                    if (selectedRows.Contains(row))
                    {
                        dataRow.IsSelected = true;
                        selectionList.Add(dataRow);
                    }
                    else
                    {
                        dataRow.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Tree focus makes the selected directory the only entry, which lets Rename, Delete and
        /// the other commands act on directories.
        /// </summary>
        private void OnDirectoryTreeViewGotFocus(object sender, RoutedEventArgs e)
        {
            selectionList.Clear();
            selectionList.Add((DirectoryModel)DirectoryTreeView.SelectedItem);
        }

        private void OnDirectoryTreeViewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                EnterEditMode();
            }
        }

        /// <summary>
        /// Each time editing starts, the new name is checked for valid file name rules and against
        /// duplicate sibling names.
        /// </summary>
        private void OnTreeItemEnteredEditMode(object sender, EventArgs e)
        {
            var treeItemPanel = (TreeItemPanel)sender;
            var item = (DirectoryModel)treeItemPanel.DataContext;

            treeItemPanel.AddNameValidator(FileNameValidator.ValidateFileName);
            treeItemPanel.AddNameValidator(item.HasDuplicatedSibling);
        }

        /// <summary>
        /// The click is marked handled, the tree is focused, and the clicked directory is selected
        /// before its menu opens. A context menu manager is attached only once per element, and
        /// every element reuses treeContextMenu.
        /// </summary>
        private void OnTreeItemMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pass focus to DirectoryTreeView
            e.Handled = true;
            DirectoryTreeView.Focus();

            var frameworkElement = (FrameworkElement) sender;
            var item = (DirectoryModel) frameworkElement.DataContext;
            item.IsSelected = true;

            // Set right button context menu
            if (ContextMenuService.GetManager(frameworkElement) == null)
            {
                var contextMenuManager = new ContextMenuManager {ContextMenu = treeContextMenu};

                ContextMenuService.SetManager(frameworkElement, contextMenuManager);
            }
        }

        #endregion

        /// <summary>
        /// Directories are navigated in the view model, and files open in the text editor manager.
        /// </summary>
        private void Open(FileListItem file )
        {
            if (file.IsDirectory)
            {
                viewModel.Open(file);
            }
            else
            {
                textEditorManager.ShowEditor(file.Path, null);
            }
        }

        /// <summary>
        /// OnPropertyDialogClosed refreshes the listing if the properties were changed.
        /// </summary>
        private void ShowPropertyDialog(string path)
        {
            var d = new FilePropertyDialog(path);
            d.Closed += OnPropertyDialogClosed;
            d.Show(LayoutRoot);
        }

        /// <summary>
        /// The queue must not be empty here, because Dequeue on an empty Queue throws. Both callers
        /// check its count first.
        /// </summary>
        private void ShowOverwriteConfDialog()
        {
            // Dequeue file of which overwrite confirm dialog gets opened now
            overwriteFile = overwriteFileQueue.Dequeue();

            string message = string.Format(ExplorerStrings.OverwriteConfDialogMessage, overwriteFile.Name);
            // For the last queued entry only Yes and Cancel are offered, since nothing would be
            // left for YesAll or a later No.
            var options = (overwriteFileQueue.Count == 0) ? ConfirmDialogType.YesCancel : ConfirmDialogType.YesYesAllNoCancel;

            var d = new ConfirmDialog(ExplorerStrings.OverwriteConfDialogTitle, null, message, options);
            d.YesAllButton.Content = ExplorerStrings.OverwriteConfDialogYesAllText;

            d.Closed += OnOverwriteConfDialogClosed;
            d.Show(LayoutRoot);
        }

        private void ShowDeleteConfDialog()
        {
            var d = new ConfirmDialog(ExplorerStrings.DeleteConfDialogTitle, GetDeleteConfMessage());
            d.Closed += OnDeleteConfDialogClosed;
            d.Show(LayoutRoot);
        }

        /// <summary>
        /// For example, with two entries selected, the first call only stores one entry and the
        /// second call opens the dialog.
        /// </summary>
        private void AddToDeleteList(IEntry file)
        {
            deleteList.Add(file);

            if (deleteList.Count == selectionList.Count)
            {
                ShowDeleteConfDialog();
            }
        }

        /// <summary>
        /// Searches the grid rows in order and returns the first match by path, or null if no row
        /// has that path.
        /// </summary>
        private Row GetRowFor(string path)
        {
            Row row = null;

            foreach (var i in FileListGrid.Rows)
            {
                var file = (FileListItem)i.Data;
                if (file.Path == path)
                {
                    row = i;
                    break;
                }
            }
            return row;
        }

        /// <summary>
        /// One entry is named in the message; several are reported by count, for example "3".
        /// </summary>
        private string GetDeleteConfMessage()
        {
            int size = deleteList.Count;
            if (size == 1)
            {
                IEntry entry = deleteList[0];

                return string.Format(ExplorerStrings.DeleteConfDialogMessageSingle, entry.Name);
            }
            
            return string.Format(ExplorerStrings.DeleteConfDialogMessageMultiple, size);
        }

        #region Menu Set up

        /// <summary>
        /// Fills the File, Edit, View, Tools and Help menus in this order from the shared commands.
        /// </summary>
        private void CreateMenu()
        {
            CreateFileMenu();
            CreateEditMenu();
            CreateViewMenu();
            CreateToolsMenu();
            CreateHelpMenu();
        }

        private void CreateFileMenu()
        {
            //  file
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Open]));

            FileMenu.Items.Add(new XamMenuSeparator());

            FileMenu.Items.Add(CreateNewMenu());

            FileMenu.Items.Add(new XamMenuSeparator());

            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Delete]));
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Rename]));

            FileMenu.Items.Add(new XamMenuSeparator());

            // Lock and Unlock appear only when a repository is available; the context menus use
            // the same rule.
            if (Studio.StudioContext.IsRepositoryAvailable)
            {
                FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Lock]));
                FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Unlock]));

                FileMenu.Items.Add(new XamMenuSeparator());
            }

            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Download]));
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Upload]));

            FileMenu.Items.Add(new XamMenuSeparator());
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.ShowProperty]));

            FileMenu.Items.Add(new XamMenuSeparator());
            FileMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Close]));
        }

        /// <summary>
        /// A new item is built on each call, so the File menu and the out-row context menu each get
        /// their own objects.
        /// </summary>
        private XamMenuItem CreateNewMenu()
        {
            return new XamMenuItem
            {
                Header = ExplorerStrings.MenuNewLabel,
                Items =
                {
                    new CommandMenuItem(commands[CommandKey.CreateDirectory]),
                    new XamMenuSeparator(),
                    new CommandMenuItem(commands[CommandKey.CreateTextFile]),
                    new CommandMenuItem(commands[CommandKey.CreateXmlFile])
                }
            };
        }

        /// <summary>
        /// The Edit menu holds the clipboard commands and Select All.
        /// </summary>
        private void CreateEditMenu()
        {
            // Edit
            EditMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Cut]));
            EditMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Copy]));
            EditMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Paste]));

            EditMenu.Items.Add(new XamMenuSeparator());

            EditMenu.Items.Add(new CommandMenuItem(commands[CommandKey.SelectAll]));
        }

        /// <summary>
        /// The View menu holds only Refresh.
        /// </summary>
        private void CreateViewMenu()
        {
            // View
            ViewMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Refresh]));
        }

        /// <summary>
        /// The Tools menu holds only Mount, which opens the control panel.
        /// </summary>
        private void CreateToolsMenu()
        {
            // Tools
            ToolsMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Mount]));
        }

        /// <summary>
        /// The Help menu holds only the help command.
        /// </summary>
        private void CreateHelpMenu()
        {
            // Help
            HelpMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Help]));
        }

        #region Context menu

        /// <summary>
        /// Commands for items in a grid row: open, clipboard, delete and rename, lock, download and
        /// properties.
        /// </summary>
        private IEnumerable<object> CreateInRowMenuItems()
        {
            IList<object> items = new List<object>();

            items.Add(new CommandMenuItem(commands[CommandKey.Open]));

            items.Add(new XamMenuSeparator());

            items.Add(new CommandMenuItem(commands[CommandKey.Cut]));
            items.Add(new CommandMenuItem(commands[CommandKey.Copy]));

            items.Add(new XamMenuSeparator());

            items.Add(new CommandMenuItem(commands[CommandKey.Delete]));
            items.Add(new CommandMenuItem(commands[CommandKey.Rename]));

            items.Add(new XamMenuSeparator());

            if (Studio.StudioContext.IsRepositoryAvailable)
            {
                items.Add(new CommandMenuItem(commands[CommandKey.Lock]));
                items.Add(new CommandMenuItem(commands[CommandKey.Unlock]));

                items.Add(new XamMenuSeparator());
            }

            items.Add(new CommandMenuItem(commands[CommandKey.Download]));

            items.Add(new XamMenuSeparator());

            items.Add(new CommandMenuItem(commands[CommandKey.ShowProperty]));
            return items;
        }

        /// <summary>
        /// Commands for the pane itself rather than an item: refresh, paste, create, upload and
        /// properties.
        /// </summary>
        private IEnumerable<object> CreateOutRowMenuItems()
        {
            IList<object> items = new List<object>();

            items.Add(new CommandMenuItem(commands[CommandKey.Refresh]));

            items.Add(new XamMenuSeparator());

            items.Add(new CommandMenuItem(commands[CommandKey.Paste]));

            items.Add(new XamMenuSeparator());

            items.Add(CreateNewMenu());

            items.Add(new XamMenuSeparator());

            items.Add(new CommandMenuItem(commands[CommandKey.Upload]));

            items.Add(new XamMenuSeparator());
            
            items.Add(new CommandMenuItem(commands[CommandKey.ShowProperty]));
            
            return items;
        }

        /// <summary>
        /// Commands for a tree directory. Unlike the row menu, it has no Open entry, and Paste and
        /// Upload are absent too.
        /// </summary>
        private XamContextMenu CreateTreeContextMenu()
        {
            var menu = new XamContextMenu();

            menu.Items.Add(new CommandMenuItem(commands[CommandKey.Cut]));
            menu.Items.Add(new CommandMenuItem(commands[CommandKey.Copy]));

            menu.Items.Add(new XamMenuSeparator());

            menu.Items.Add(new CommandMenuItem(commands[CommandKey.Delete]));
            menu.Items.Add(new CommandMenuItem(commands[CommandKey.Rename]));

            menu.Items.Add(new XamMenuSeparator());

            if (Studio.StudioContext.IsRepositoryAvailable)
            {
                menu.Items.Add(new CommandMenuItem(commands[CommandKey.Lock]));
                menu.Items.Add(new CommandMenuItem(commands[CommandKey.Unlock]));

                menu.Items.Add(new XamMenuSeparator());
            }

            menu.Items.Add(new CommandMenuItem(commands[CommandKey.Download]));

            menu.Items.Add(new XamMenuSeparator());

            menu.Items.Add(new CommandMenuItem(commands[CommandKey.ShowProperty]));
            return menu;
        }

        #endregion

        #endregion
    }
}
