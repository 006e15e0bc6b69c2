/*
 * Backs the directory chooser. It looks up the file-system service, picks an operator for the
 * requested file-system type, and builds a tree model rooted at the root directory and opened at
 * the given path. Selection, moving to the parent and directory creation all go through the tree
 * model, while the operator carries out the creation asynchronously.
 */
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Files;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.Controls.DirectoryChooser 
{
    public class DirectoryChooserDialogModel
    {
        private readonly IFileSystemService fileSystemService;
        private readonly IFileSystemOperator fsOperator;
        private readonly DirectoryTreeViewModel treeModel;

        public DirectoryChooserDialogModel(string path, FileSystemType fsType)
        {
            fileSystemService = Studio.StudioContext.GetService<IFileSystemService>();
            fsOperator = FileSystemOperatorFactory.Create(fileSystemService, fsType);

            var rootDirectory = new Directory(FilePath.RootDir) {
                EntryInfo = new EntryInfo(FilePath.RootDir)
            };
            treeModel = new DirectoryTreeViewModel(fsType, rootDirectory);
            treeModel.Init(path);
        }

        public DirectoryTreeViewModel TreeModel
        {
            get { return treeModel; }
        }

        public DirectoryModel SelectedDirectory
        {
            get { return treeModel.SelectedDirectory; }
            set { treeModel.SelectedDirectory = value; }
        }

        public void LoadFilesFor(DirectoryModel selectedDirectory)
        {
            treeModel.SelectedDirectory = selectedDirectory;
            treeModel.LoadFiles(selectedDirectory);
        }

        public void ChangeToParentDirectory() {
            // At the root, Parent is null and nothing happens; otherwise the parent is expanded
            // and selected in the tree.
            DirectoryModel parent = treeModel.CurrentDirectory.Parent;
            if (parent != null) {
                parent.IsExpanded = true;
                parent.IsSelected = true;
            }
        }

        public void CreateDirectory() {
            // On ServerLocal, creating a directory directly under the root is refused with an
            // IOException carrying a localized message.
            if (fsOperator.FileSystemType == FileSystemType.ServerLocal && treeModel.SelectedDirectory.Path == FilePath.RootDir) {
                throw new System.IO.IOException(ControlsStrings.CannotCreateDirectoryErrorMessage);
            }

            Mkdir();
        }

        private void Mkdir() {

            // 重複しない名前を作成
            var siblingNames = new List<string>();
            foreach (DirectoryModel sibling in treeModel.CurrentDirectory.Children) {
                siblingNames.Add(sibling.Name);
            }
            // The names of the current directory's children are passed in so the new path does not
            // clash with an existing sibling.
            string path = PathUtil.CreateNewDirectoryPath(siblingNames.ToArray(), treeModel.CurrentDirectory.Path);

            // The callback runs when the operator reports the directory created. lock(this) keeps
            // two such callbacks from updating the tree at the same time.
            fsOperator.CreateDirectory(path, (currentPath, entry) => {

                lock (this) {
                    // If the callback's path no longer matches the selected directory, the tree is
                    // left as it is.
                    if (currentPath != treeModel.SelectedDirectory.Path) {
                        return;
                    }

                    treeModel.AddToTree(entry);

                    DirectoryModel newDirectory = treeModel.CurrentDirectory.Search(entry.EntryInfo.Path);
                    if (newDirectory != null) {
                        newDirectory.IsExpanded = true;
                        newDirectory.IsSelected = true;
                    }
                }
            });
        }
    }
}
