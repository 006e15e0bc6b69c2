/*
 * Builds and keeps a lazily loaded tree of DirectoryModel nodes under one root directory, working
 * through a file system operator that returns every result in a callback. Init resolves a start
 * path and scans down from the root along the nodes that lead to it, then expands and selects the
 * target. Scanning replaces a node's children with its sorted subdirectories. Each node made by
 * CreateDirectoryModel is wired so that expanding it loads its unscanned children, and renaming it
 * calls the operator and then swaps in a fresh node that copies the old expansion and selection
 * states. LoadFiles syncs the children of the current directory and raises FileLoaded with its
 * entries. Callbacks that change the tree lock on this instance, and currentDirectory is the
 * shared state that most of these methods read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Services;

using static Sollador.DataSpider.WebStudio.Views.Studio;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Files
{
    public class DirectoryTreeViewModel
    {

        private readonly IFileSystemService fileSystemService;
        /// <summary>
        /// Picked by file system type in the constructor; every listing, lookup and rename goes
        /// through it.
        /// </summary>
        private readonly IFileSystemOperator fsOperator;

        /// <summary>
        /// Set by LoadFiles and by the ScanFileSystemFor action. AddToTree, the public
        /// ReplaceInTree and RefreshTree dereference it, so it must be set before they run.
        /// </summary>
        private DirectoryModel currentDirectory;
        /// <summary>
        /// Only set from outside. LoadFiles compares against it to drop listings for a directory
        /// that is no longer selected, so it must be non-null by then.
        /// </summary>
        private DirectoryModel selectedDirectory;

        private readonly DirectoryModel root;
        /// <summary>
        /// A one-element list holding the root, suitable as an item source for a tree control.
        /// </summary>
        private readonly ReadOnlyCollection<DirectoryModel> directories;

        public event FileLoadedEventHandler FileLoaded = delegate { };

        public DirectoryTreeViewModel(Directory rootDirectory)
            : this(FileSystemType.DataSpider, rootDirectory)
        {
        }

        public DirectoryTreeViewModel(FileSystemType fsType, Directory rootDirectory)
        {

            this.fileSystemService = StudioContext.GetService<IFileSystemService>();
            this.fsOperator = FileSystemOperatorFactory.Create(fileSystemService, fsType);
            this.root = new DirectoryModel(rootDirectory, null);
            this.directories = new ReadOnlyCollection<DirectoryModel>(new DirectoryModel[] { this.root });
        }

        public DirectoryModel CurrentDirectory
        {
            get { return this.currentDirectory; }
            set { this.currentDirectory = value; }
        }

        public DirectoryModel SelectedDirectory
        {
            get { return this.selectedDirectory; }
            set { this.selectedDirectory = value; }
        }

        public DirectoryModel Root
        {
            get { return this.root; }
        }

        public IList<DirectoryModel> Directories
        {
            get { return this.directories; }
        }

        public void Init(String path)
        {
            // An empty or null path falls back to the operator default. A path that does not exist
            // also falls back, and the default itself is not checked again.
            path = String.IsNullOrEmpty(path) ? fsOperator.DefaultPath : path;
            this.fsOperator.Exists(path, (s, exists) =>
            {
                path = exists ? path : fsOperator.DefaultPath;
                this.fsOperator.GetEntry(path, (entry) =>
                {
                    // From here on the path reported by the entry is used, both for the prefix
                    // test and for the exact match in ScanFileSystemFor.
                    String targetPath = entry.EntryInfo.Path;
                    ScanFileSystemFor(
                        targetPath,
                        this.root,
                        (node) => targetPath.StartsWith(node.Path)
                    );
                });
            });
        }

        /// <summary>
        /// ファイル・フォルダ作成時に、トレーリングツリー上のカレントディレクトリのInit()を呼びだすとちらついて見えるので、
        /// 別メソッドで処理する。
        /// </summary>
        public void AddToTree(Entry entry)
        {
            // Entries that are not directories are ignored here.
            if (entry is Directory)
            {
                var newNode = CreateDirectoryModel((Directory)entry, currentDirectory);
                this.currentDirectory.Children.Add(newNode);
                // No action and no predicate, so only the new node's immediate subdirectories are
                // listed.
                this.ScanFileSystemFrom(newNode, null, null);
            }
        }

        public void LoadFiles(DirectoryModel dir)
        {
            this.fsOperator.GetChildEntries(dir.Path, (currentPath, entries) =>
            {
                lock (this)
                {
                    // A listing that comes back after the selection has moved on is dropped
                    // without touching the tree or raising FileLoaded.
                    if (dir.Path != this.selectedDirectory.Path)
                    {
                        return;
                    }

                    this.currentDirectory = dir;

                    var sortedEntries = Sort(entries);
                    var entryList = new List<Entry>();
                    var directoryList = new List<Directory>();
                    foreach (var entry in sortedEntries)
                    {
                        // Entries named by the current-directory and parent-directory symbols are
                        // left out of both lists.
                        if (FilePath.CurrentSymbol != entry.Name && FilePath.ParentSymbol != entry.Name)
                        {
                            entryList.Add(entry);
                            if (entry is Directory)
                            {
                                directoryList.Add((Directory)entry);
                            }
                        }
                    }
                    // The tree is synced before listeners get the file list.
                    this.RefreshTree(directoryList.ToArray());
                    this.FileLoaded(this, new FileLoadedEventArgs(entryList.ToArray()));
                }
            });
        }

        public void ReplaceInTree(String path, Entry entry)
        {
            // Only direct children of currentDirectory are searched. The entry is cast to
            // Directory, so any other entry type throws.
            foreach (var child in currentDirectory.Children)
            {
                if (child.Path == path)
                {
                    var newNode = CreateDirectoryModel((Directory)entry, this.currentDirectory);
                    Int32 index = currentDirectory.Children.IndexOf(child);
                    currentDirectory.Children.RemoveAt(index);
                    currentDirectory.Children.Insert(index, newNode);

                    // Freshly created nodes are never scanned, so !IsScanned holds for every
                    // readable descendant and the whole new subtree is listed again. Each node
                    // takes its expansion and selection states from its counterpart in the old
                    // subtree.
                    ScanFileSystemFrom(newNode, (node) => CopyNodeStatus(node, child, newNode), (node) => !node.IsScanned);
                    break;
                }
            }
        }

        public void ScanFileSystemFor(String targetPath, DirectoryModel startNode, Predicate<DirectoryModel> predicate)
        {
            ScanFileSystemFrom(
                startNode,
                (node) =>
                {
                    // Runs on every scanned node, after its children are cleared. Only the node
                    // whose path equals the target is expanded, which also expands its ancestors,
                    // then selected and made current.
                    if (node.Path == targetPath)
                    {
                        node.IsExpanded = true;
                        node.IsSelected = true;
                        this.currentDirectory = node;
                    }
                },
                predicate
            );
        }

        private void ReplaceInTree(DirectoryModel oldNode, Entry newEntry)
        {
            // The parent is found again from the root by path. An index below zero means the old
            // node is no longer under that parent, and then nothing is replaced.
            DirectoryModel parent = this.root.Search(oldNode.Parent.Path);
            DirectoryModel newNode = CreateDirectoryModel((Directory)newEntry, parent);
            Int32 index = parent.Children.IndexOf(oldNode);
            if (index < 0)
            {
                return;
            }
            parent.Children.RemoveAt(index);
            parent.Children.Insert(index, newNode);

            ScanFileSystemFrom(newNode, (node) => CopyNodeStatus(node, oldNode, newNode), (node) => !node.IsScanned);
        }

        private void RefreshTree(Directory[] directories)
        {
            List<String> paths = new List<string>();

            // Each missing directory is inserted at its position in the sorted listing. With
            // children [a, c] and a listing of [a, b, c], b goes in at index 1 to give [a, b, c].
            for (int i = 0; i < directories.Length; i++)
            {
                paths.Add(directories[i].EntryInfo.Path);
                if (!currentDirectory.ContainsChild(directories[i].EntryInfo.Path))
                {
                    DirectoryModel child = CreateDirectoryModel(directories[i], currentDirectory);
                    currentDirectory.Children.Insert(i, child);
                }
            }

            // Stale children are collected first, because removing items while enumerating an
            // ObservableCollection throws.
            List<DirectoryModel> deletedList = new List<DirectoryModel>();
            foreach (var child in currentDirectory.Children)
            {
                if (!paths.Contains(child.Path))
                {
                    deletedList.Add(child);
                }
            }

            foreach (var deleted in deletedList)
            {
                currentDirectory.Children.Remove(deleted);
            }

            // Loads one level below each readable child that has not been scanned yet.
            foreach (var child in currentDirectory.Children)
            {
                if (child.IsReadable && !child.IsScanned)
                {
                    this.ScanFileSystemFrom(child, null, null);
                }
            }
        }

        private void CopyNodeStatus(DirectoryModel newNode, DirectoryModel oldTreeFragment, DirectoryModel newTreeFragment)
        {
            // Maps the new path into the old subtree. Renaming /x/old to /x/new turns /x/new/sub
            // into /x/old/sub, which is then looked up in the old fragment.
            String path = newNode.Path.Replace(newTreeFragment.Path, oldTreeFragment.Path);
            DirectoryModel oldNode = oldTreeFragment.Search(path);
            if (oldNode != null)
            {
                // Setting this to true also raises Expanded, which triggers
                // OnDirectoryModelExpanded.
                newNode.IsExpanded = oldNode.IsExpanded;
                newNode.IsSelected = oldNode.IsSelected;
            }
        }

        private void ScanFileSystemFrom(DirectoryModel treeNode, Action<DirectoryModel> action, Predicate<DirectoryModel> predicate)
        {
            this.fsOperator.GetChildEntries(treeNode.Path, (currentPath, entries) =>
            {
                lock (this)
                {
                    // Existing children are discarded on every scan and new node objects are
                    // created, which is why ReplaceInTree copies states across.
                    treeNode.Children.Clear();
                    if (action != null)
                    {
                        action(treeNode);
                    }

                    var sortedEntries = Sort(entries);

                    foreach (var entry in sortedEntries)
                    {
                        if (entry is Directory)
                        {
                            if (FilePath.CurrentSymbol != entry.Name && FilePath.ParentSymbol != entry.Name)
                            {
                                DirectoryModel childNode = CreateDirectoryModel((Directory)entry, treeNode);
                                treeNode.Children.Add(childNode);
                                // Only set once a subdirectory is added. A node with no
                                // subdirectories stays unscanned and is listed again on later
                                // expands or refreshes.
                                treeNode.IsScanned = true;

                                // Unreadable children are never descended into. A null predicate
                                // stops the recursion at this level.
                                if (childNode.IsReadable && predicate != null)
                                {
                                    if (predicate(childNode))
                                    {
                                        this.ScanFileSystemFrom(childNode, action, predicate);
                                    }
                                    else
                                    {
                                        // Children that fail the predicate still get one level
                                        // listed, with the same action applied.
                                        this.ScanFileSystemFrom(childNode, action, null);
                                    }
                                }
                            }
                        }
                    }
                }
            });
        }

        private DirectoryModel CreateDirectoryModel(Directory directory, DirectoryModel parent)
        {
            DirectoryModel node = new DirectoryModel(directory, parent);
            // The root is built directly in the constructor, so these handlers are not attached to
            // it. Collapsed is not subscribed on any node.
            node.NameChanged += new ValueChangedEventHandler<String>(this.OnDirectoryModelNameChanged);
            node.Expanded += new EventHandler<EventArgs>(this.OnDirectoryModelExpanded);
            return node;
        }

        private void OnDirectoryModelNameChanged(Object sender, ValueChangedEventArgs<String> e)
        {
            DirectoryModel dir = (DirectoryModel)sender;
            // Both paths are rebuilt from the parent path, because the wrapped directory already
            // holds the new name.
            String oldPath = dir.Parent.Path + FilePath.Separator + e.OldValue;
            String newPath = dir.Parent.Path + FilePath.Separator + e.NewValue;
            this.fsOperator.Rename(oldPath, newPath, (currentPath, entry) =>
            {
                lock (this)
                {
                    ReplaceInTree(dir, entry);
                }
            });
        }

        private void OnDirectoryModelExpanded(Object sender, EventArgs e)
        {
            DirectoryModel node = (DirectoryModel)sender;
            // Expanding loads the next level under each readable child that has not been scanned
            // yet.
            foreach (var child in node.Children)
            {
                if (child.IsReadable && !child.IsScanned)
                {
                    ScanFileSystemFrom(child, null, null);
                }
            }
        }

        private static Entry[] Sort(Entry[] entries)
        {
            // A clone is sorted, so the caller's array keeps its order. The order comes from the
            // Entry comparison used by Array.Sort.
            Entry[] dirs = (Entry[])entries.Clone();
            Array.Sort(dirs);
            return dirs;
        }

    }
}
