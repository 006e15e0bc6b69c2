/*
 * Combines a directory tree, a file list and a directory combo box into a file explorer that runs
 * on an asynchronous file-system service. The constructor starts the tree at the data directory,
 * and the tree's FileLoaded event refills the list and the combo box. Each file operation calls
 * the service and applies its result in a callback that locks this object and, in most cases,
 * ignores results for a directory that is no longer selected. Cut and copy go through a clipboard:
 * IntoClipboard fills it, OverwriteFiles is read before Cut because the getter fills cutList, and
 * Copy disables paste until the copies report back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Files;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.Explorer
{
    /// <summary>
    /// Carries the file whose selection state has changed.
    /// </summary>
    public class FileSelectionChangedEventArgs : EventArgs
    {

        /// <summary>
        /// Path and IsSelected read this item on each access instead of copying its values in the
        /// constructor.
        /// </summary>
        private readonly FileListItem file;

        public FileSelectionChangedEventArgs(FileListItem file)
        {
            this.file = file;
        }

        public string Path
        {
            get { return file.Path; }
        }

        public bool IsSelected
        {
            get { return file.IsSelected; }
        }
    }

    /// <summary>
    /// View model of the file explorer.
    /// </summary>
    public class ExplorerViewModel
    {
        /// <summary>
        /// The events start with empty delegates, so the Notify helpers and
        /// OnFileListItemIsSelectedChanged can raise them without a null check.
        /// </summary>
        public event FileCreatedEventHandler FileCreated = delegate { };

        public event FileSelectionChangedEventHandler FileSelectionChanged = delegate { };

        public event EventHandler IsPasteEnabledChanged = delegate { };

        /// <summary>
        /// Entries the next Cut will move. The OverwriteFiles getter adds entries that do not
        /// collide, and Cut adds the overwrites the user approved. Cut and CancelCut clear it.
        /// </summary>
        private readonly List<IEntry> cutList = new List<IEntry>();

        private readonly IFileSystemService fileSystemService;

        private readonly DirectoryTreeViewModel treeModel;

        private readonly FileListViewModel listModel;

        private readonly DirectoryComboBoxModel comboModel;

        private readonly Clipboard<IEntry> clipboard;

        /// <summary>
        /// Set by IntoClipboard; only Cut makes OverwriteFiles look for conflicts.
        /// </summary>
        private PasteOption pasteOption;

        /// <summary>
        /// True from the start of Copy until every copy counts down or one fails; while true,
        /// IsPasteEnabled is false.
        /// </summary>
        private bool copyInProgress;

        /// <summary>
        /// One shared read-only empty result, which OverwriteFiles returns when the paste option is
        /// not Cut.
        /// </summary>
        private static readonly ICollection<IEntry> EmptyFileCollection = new ReadOnlyCollection<IEntry>(new List<IEntry>());

        public ExplorerViewModel()
        {
            this.fileSystemService = Studio.StudioContext.GetService<IFileSystemService>();
            this.treeModel = new DirectoryTreeViewModel(new Directory(FilePath.RootDir) {EntryInfo = new EntryInfo(FilePath.RootDir)});
            this.listModel = new FileListViewModel();
            this.comboModel = new DirectoryComboBoxModel();
            this.clipboard = new Clipboard<IEntry>();
            // Any change to the clipboard contents can change IsPasteEnabled, so listeners are
            // notified.
            clipboard.ContentsChanged += delegate { NotifyIsPasteEnabledChanged(); };
            // Subscribing before Init lets any FileLoaded raised during Init reach the list and
            // the combo box.
            treeModel.FileLoaded += OnTreeModelFileLoaded;
            treeModel.Init(FilePath.DataDir);
        }

        public DirectoryTreeViewModel TreeModel
        {
            get { return treeModel; }
        }

        public FileListViewModel ListModel
        {
            get { return listModel; }
        }

        public DirectoryComboBoxModel ComboModel
        {
            get { return comboModel; }
        }

        /// <summary>
        /// Gets whether to CUT or COPY.
        /// </summary>
        public PasteOption PasteOption
        {
            get { return pasteOption; }
        }

        /// <summary>
        /// Create a list of overwritten files.
        /// </summary>
        /// <returns>Target list.</returns>
        public ICollection<IEntry> OverwriteFiles
        {
            get
            {
                // Besides returning the conflicting entries, the getter adds every other entry to
                // cutList. Example: the clipboard holds a.txt and b.txt, the current directory
                // already lists a.txt and neither comes from here: a.txt is returned, and b.txt
                // goes to cutList.
                if (pasteOption == PasteOption.Cut)
                {
                    var overwriteFiles = new List<IEntry>();
                    foreach (var clip in clipboard.Contents)
                    {
                        var newPath = PathUtil.CreateMovedFilePath(clip.Name, treeModel.CurrentDirectory.Path);
                        // An entry conflicts only if its name is already in the current list and
                        // it comes from another directory. Cutting and pasting in the same
                        // directory is not an overwrite.
                        if (listModel.Search(newPath) != null && 
                            treeModel.CurrentDirectory.Path != new FilePath(clip.Path).ParentAbsolutePath)
                        {
                            overwriteFiles.Add(clip);
                            continue;
                        }
                        cutList.Add(clip);
                    }
                    return overwriteFiles;
                }
                return EmptyFileCollection;
            }
        }

        public bool IsPasteEnabled
        {
            get { return !copyInProgress && clipboard.Count > 0; }
        }

        #region Directory Controls

        public void Refresh()
        {
            // Reloads the current directory; the resulting FileLoaded rebuilds the list.
            treeModel.LoadFiles(treeModel.CurrentDirectory);
        }

        public void LoadFilesFor(DirectoryModel selectedNode)
        {
            treeModel.SelectedDirectory = selectedNode;
            treeModel.LoadFiles(selectedNode);
        }

        public void ChangeDirectory(string path)
        {
            // The search runs from the root, so any loaded path can be reached.
            ChangeDirectory(path, treeModel.Root);
        }

        public void ChangeToParentDirectory()
        {
            var parent = treeModel.CurrentDirectory.Parent;
            // At the root Parent is null and nothing changes.
            if (parent != null)
            {
                parent.IsExpanded = true;
                parent.IsSelected = true;
            }
        }

        #endregion

        #region File Controls

        public void Open(FileListItem file)
        {
            if (file.IsDirectory)
            {
                // The search starts at the current directory node, since the opened item is in its
                // listing. Opening a file does nothing.
                ChangeDirectory(file.Path, treeModel.CurrentDirectory);
            }
        }

        public void CreateDirectory()
        {
            Mkdir();
        }

        public void CreateFile(string extension)
        {
            Touch(extension);
        }

        /// <summary>
        /// Each path gets its own service call and callback, so the deletions finish independently.
        /// </summary>
        public void Delete(IEntry[] files)
        {
            foreach (var file in files)
            {
                Delete(file.Path);
            }
        }

        public void Lock(IEntry[] files)
        {
            foreach (var file in files)
            {
                Lock(file.Path);
            }
        }

        public void Unlock(IEntry[] files)
        {
            foreach (var file in files)
            {
                Unlock(file.Path);
            }
        }

        public void IntoClipboard(IEntry[] files, PasteOption pasteOption)
        {
            // The latest call decides whether the clipboard contents will be cut or copied.
            this.pasteOption = pasteOption;
            clipboard.Add(files);
        }

        /// <summary>
        /// Copy Files.
        /// </summary>
        public void Copy()
        {
            // Paste is disabled before any copy starts, so a second paste cannot overlap this one.
            copyInProgress = true;
            NotifyIsPasteEnabledChanged();
            var clips = clipboard.Contents;
            // The destination names avoid the names already in the list; dstPaths[i] is the target
            // of clips[i].
            var dstPaths = PathUtil.CreateCopiedFilePaths(clips, listModel.Names, treeModel.CurrentDirectory.Path);
            // Counts down once per clip; AllDone clears copyInProgress and enables paste again.
            var notifier = new CountDownNotifier(clips.Length);
            notifier.AllDone += delegate
            {
                copyInProgress = false;
                NotifyIsPasteEnabledChanged();
            };
            for (var i = 0; i < clips.Length; i++)
            {
                var srcPath = clips[i].Path;
                var dstPath = dstPaths[i];
                var callback = new Action(notifier.CountDown);
                // On failure, paste is enabled again and the exception is rethrown from the
                // callback.
                var errorCallback = new Action<Exception>(delegate(Exception e)
                {
                    copyInProgress = false;
                    NotifyIsPasteEnabledChanged();
                    throw e;
                });
                Copy(srcPath, dstPath, callback, errorCallback);
            }
        }

        /// <summary>
        /// Cut Files.
        /// </summary>
        public void Cut(IEntry[] approvedFiles)
        {
            // With null, only the entries the OverwriteFiles getter put in cutList are moved.
            if (approvedFiles != null)
            {
                cutList.AddRange(approvedFiles);
            }
            foreach (var file in cutList)
            {
                // Each entry keeps its name and moves into the current directory.
                var dstPath = PathUtil.CreateMovedFilePath(file.Name, treeModel.CurrentDirectory.Path);
                Move(file.Path, dstPath);
            }
            clipboard.Clear();
            // Emptying cutList means the next OverwriteFiles read starts a fresh list.
            cutList.Clear();
        }

        /// <summary>
        /// Cancel Cut.
        /// </summary>
        public void CancelCut()
        {
            // Only cutList is cleared; the clipboard keeps its contents, so paste stays available.
            cutList.Clear();
        }

        /// <summary>
        /// Select All Files.
        /// </summary>
        public void SelectAll()
        {
            foreach (var item in listModel.Files)
            {
                item.IsSelected = true;
            }
        }

        #endregion

        /// <summary>
        /// If startNode's subtree already holds the path, the node is expanded and selected.
        /// Otherwise the service checks that the path exists. A missing path throws inside the
        /// callback. An existing one is scanned from its closest loaded ancestor, going only into
        /// nodes whose path prefixes the target. Example: /a/b/c with only /a loaded scans from /a
        /// into /a/b.
        /// </summary>
        private void ChangeDirectory(string path, DirectoryModel startNode)
        {
            var next = startNode.Search(path);
            if (next != null)
            {
                next.IsExpanded = true;
                next.IsSelected = true;
            }
            else
            {
                fileSystemService.Exists(path, delegate(string pathString, bool exists)
                {
                    if (!exists)
                    {
                        throw new System.IO.DirectoryNotFoundException(string.Format("Directory not found: {0}", path));
                    }
                    var closestParentInTree = GetClosestParentInTree(path);
                    treeModel.ScanFileSystemFor(path, closestParentInTree, delegate (DirectoryModel node) { return path.StartsWith(node.Path); });
                });
            }
        }

        #region ExplorerViewModel Feature

        private void Mkdir()
        {
            // The new name avoids every name in the current list.
            var dirPath = PathUtil.CreateNewDirectoryPath(listModel.Names, treeModel.CurrentDirectory.Path);
            fileSystemService.CreateDirectory(dirPath, 
                delegate(string currentPath, Entry entry)
                {
                    // The lock keeps one callback at a time changing the list and tree, and a
                    // result for a directory the user has left is dropped.
                    lock (this)
                    {
                        if (currentPath != treeModel.SelectedDirectory.Path)
                        {
                            return;
                        }
                        AddToList(entry);
                        treeModel.AddToTree(entry);
                        NotifyFileCreated(entry);
                    }
                });
        }

        private void Touch(string extension)
        {
            // The new file name avoids the names in the list. The created file goes into the list
            // only, not the tree.
            var filePath = PathUtil.CreateNewFilePath(listModel.Names, extension, treeModel.CurrentDirectory.Path);
            fileSystemService.CreateFile(filePath, 
                delegate(string currentPath, Entry entry)
                {
                    lock (this)
                    {
                        if (currentPath != treeModel.SelectedDirectory.Path)
                        {
                            return;
                        }
                        AddToList(entry);
                        NotifyFileCreated(entry);
                    }
                });
        }

        private void Delete(string path)
        {
            fileSystemService.Delete(path, 
                delegate(string parentPath, string removedPath)
                {
                    lock (this)
                    {
                        // If the deleted path is the current directory itself, the view moves to
                        // its parent instead of editing the list.
                        if (path == treeModel.CurrentDirectory.Path)
                        {
                            ChangeDirectory(parentPath, treeModel.CurrentDirectory.Parent);
                            return;
                        }
                        if (parentPath != treeModel.SelectedDirectory.Path)
                        {
                            return;
                        }
                        // The path is removed from both the list and the tree; RemoveFromList and
                        // RemoveFromTree ignore a path they cannot find.
                        RemoveFromList(removedPath);
                        RemoveFromTree(removedPath);
                    }
                });
        }

        private void Lock(string path)
        {
            fileSystemService.Lock(path, 
                delegate(string parentPath, Entry entry)
                {
                    lock (this)
                    {
                        if (parentPath != treeModel.SelectedDirectory.Path)
                        {
                            return;
                        }
                        // The list item is replaced by the entry the service returns, so the row
                        // shows the new lock state.
                        ReplaceInList(path, entry);
                    }
                });
        }

        private void Unlock(string path)
        {
            fileSystemService.Unlock(path, 
                delegate(string parentPath, Entry entry)
                {
                    lock (this)
                    {
                        if (parentPath != treeModel.SelectedDirectory.Path)
                        {
                            return;
                        }
                        ReplaceInList(path, entry);
                    }
                });
        }

        /// <summary>
        /// The callback runs whether the result is applied or dropped, so the countdown in the
        /// public Copy reaches zero even after the user changes directory. Failures go to
        /// errorCallback.
        /// </summary>
        private void Copy(string srcPath, string dstPath, Action callback, Action<Exception> errorCallback)
        {
            fileSystemService.Copy(srcPath, dstPath, 
                delegate(string currentPath, Entry entry)
                {
                    lock (this)
                    {
                        if (currentPath != treeModel.SelectedDirectory.Path)
                        {
                            if (callback != null)
                            {
                                callback();
                            }
                            return;
                        }
                        AddToList(entry);
                        treeModel.AddToTree(entry);
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                }, errorCallback);
        }

        private void Move(string srcPath, string dstPath)
        {
            fileSystemService.Move(srcPath, dstPath, 
                delegate(string currentPath, Entry entry)
                {
                    lock (this)
                    {
                        if (currentPath != treeModel.SelectedDirectory.Path)
                        {
                            return;
                        }
                        // If the destination name is already listed, that row is replaced in
                        // place; otherwise the entry is appended.
                        if (listModel.Search(dstPath) != null)
                        {
                            // Overwrite
                            ReplaceInList(dstPath, entry);
                        }
                        else
                        {
                            // Paste
                            AddToList(entry);
                        }

                        // A moved directory also moves in the tree. Its old node is removed, then
                        // a node at the destination is replaced or a new one is added.
                        if (entry is Directory)
                        {
                            RemoveFromTree(srcPath);
                            if (treeModel.CurrentDirectory.ContainsChild(dstPath))
                            {
                                treeModel.ReplaceInTree(dstPath, entry);
                            }
                            else
                            {
                                treeModel.AddToTree(entry);
                            }
                        }
                    }
                });
        }

        private void OnTreeModelFileLoaded(object sender, FileLoadedEventArgs e)
        {
            // The combo box follows the current directory. The list is rebuilt through AddToList,
            // so every item gets its event handlers.
            comboModel.SetCurrentDirectory(treeModel.CurrentDirectory);
            listModel.Files.Clear();
            foreach (var entry in e.Entries)
            {
                AddToList(entry);
            }
        }

        private void OnFileListItemRenamed(object sender, ValueChangedEventArgs<string> e)
        {
            var file = (FileListItem)sender;
            var currentDirectory = treeModel.CurrentDirectory;
            // Builds the full old and new paths from the current directory. At the root the name
            // is appended directly; elsewhere a separator is put in between. Example: /docs with
            // a.txt gives /docs, a separator, then a.txt.
            var src = currentDirectory.IsRoot ?
                          currentDirectory.Path + e.OldValue :
                          currentDirectory.Path + FilePath.Separator + e.OldValue;
            var dst = currentDirectory.IsRoot ?
                          currentDirectory.Path + e.NewValue :
                          currentDirectory.Path + FilePath.Separator + e.NewValue;
            fileSystemService.Rename(src, dst, 
                delegate(string currentPath, Entry entry)
                {
                    lock (this)
                    {
                        if (currentPath != treeModel.SelectedDirectory.Path)
                        {
                            return;
                        }
                        // The renamed row is replaced, and the tree node is found by its old path
                        // src.
                        ReplaceInList(file, entry);
                        treeModel.ReplaceInTree(src, entry);
                    }
                });
        }

        private void OnFileListItemIsSelectedChanged(object sender, ValueChangedEventArgs<bool> e)
        {
            var file = (FileListItem)sender;
            // The event args read the item's path and selection state when listeners access them.
            FileSelectionChanged(this, new FileSelectionChangedEventArgs(file));
        }

        /// <summary>
        /// Add files to the current file list.
        /// </summary>
        /// <param name="entry">Target file.</param>
        private void AddToList(Entry entry)
        {
            // Every list item is built through CreateFileListItem, so renames and selection
            // changes reach this view model.
            listModel.Files.Add(CreateFileListItem(entry));
        }

        /// <summary>
        /// Replace file in the current file list.
        /// </summary>
        /// <param name="path">Target file path.</param>
        /// <param name="entry">New file object.</param>
        private void ReplaceInList(string path, Entry entry)
        {
            var currentFile = listModel.Search(path);
            if (currentFile != null)
            {
                // A path not in the list is ignored.
                ReplaceInList(currentFile, entry);
            }
        }

        /// <summary>
        /// Replace file in the current file list.
        /// </summary>
        /// <param name="file">Target file.</param>
        /// <param name="entry">New file object.</param>
        private void ReplaceInList(FileListItem file, Entry entry)
        {
            // The new item goes in at the old item's index, so the row order stays the same. The
            // item must be in the list, because an index of -1 makes RemoveAt throw.
            var index = listModel.Files.IndexOf(file);
            listModel.Files.RemoveAt(index);
            listModel.Files.Insert(index, CreateFileListItem(entry));
        }

        /// <summary>
        /// Delete file from the current file list.
        /// </summary>
        /// <param name="path">Target file path.</param>
        private void RemoveFromList(string path)
        {
            var file = listModel.Search(path);
            if (file != null)
            {
                listModel.Files.Remove(file);
            }
        }

        /// <summary>
        /// Walks up one parent path per call until a loaded tree node is found. Example: for /a/b/c
        /// it tries /a/b, then /a.
        /// </summary>
        private DirectoryModel GetClosestParentInTree(string path)
        {
            var parentPath = new FilePath(path).ParentAbsolutePath;
            var parent = treeModel.Root.Search(parentPath);
            if (parent != null)
            {
                return parent;
            }
            return GetClosestParentInTree(parentPath);
        }

        private void RemoveFromTree(string path)
        {
            // The node is detached from its parent's children; a path not in the tree is ignored.
            var node = treeModel.Root.Search(path);
            if (node != null)
            {
                node.Parent.Children.Remove(node);
            }
        }

        /// <summary>
        /// The list model, the entry and the rename and selection handlers are all hooked up here,
        /// so items built this way report changes back.
        /// </summary>
        private FileListItem CreateFileListItem(Entry entry)
        {
            var newItem = new FileListItem(listModel, entry);
            newItem.Renamed += OnFileListItemRenamed;
            newItem.IsSelectedChanged += OnFileListItemIsSelectedChanged;
            return newItem;
        }

        #endregion ExplorerViewModel Feature

        private void NotifyFileCreated(Entry entry)
        {
            FileCreated(this, new FileCreatedEventArgs(entry));
        }

        private void NotifyIsPasteEnabledChanged()
        {
            IsPasteEnabledChanged(this, EventArgs.Empty);
        }
    }
}
