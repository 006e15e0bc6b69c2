/*
 * Modal dialog for picking a directory from a tree, backed by a DirectoryChooserDialogModel set as
 * the layout's data context. Selecting a tree node makes the model load that directory's files,
 * and the Up and New buttons call into the model. F2 puts the selected node into rename mode, with
 * name validators attached. OK or Cancel records the result and closes; once the window reaches
 * the Closed state, the dialog raises its own Closed event with the result and, for OK, the
 * selected path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Files;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Interactions;
using WindowState = Infragistics.Controls.Interactions.WindowState;

namespace Sollador.DataSpider.WebStudio.Views.Controls.DirectoryChooser 
{
    public partial class DirectoryChooserDialog : XamDialogWindow
    {
        private readonly DirectoryChooserDialogModel model;
        /// <summary>
        /// Starts as Cancel, so closing the window any way other than the OK button reports Cancel.
        /// </summary>
        private DirectoryChooserDialogResult result = DirectoryChooserDialogResult.Cancel;

        /// <summary>
        /// The empty default handler lets Closed be raised without a null check.
        /// </summary>
        public event DirectoryChooserDialogClosedEventHandler Closed = (source, e) => { };

        public DirectoryChooserDialog(string path)
            : this(path, FileSystemType.DataSpider)
        {
        }

        public DirectoryChooserDialog(string path, FileSystemType fsType)
        {
            InitializeComponent();

            // The path is trimmed here, so leading or trailing spaces never reach the tree model.
            model = new DirectoryChooserDialogModel(path.Trim(), fsType);
            LayoutRoot.DataContext = model;
        }
        
        public void ShowDialog()
        {
            DialogUtil.ShowModalDialog(Studio.MainContentPanel, this);
        }

        private void OnDirectoryTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var selectedDirectory = (DirectoryModel) DirectoryTreeView.SelectedItem;
            model.LoadFilesFor(selectedDirectory);
        }

        private void OnDirectoryTreeViewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2) {
                ((DirectoryModel)(((TreeView)sender).SelectedItem)).IsEditing = true;
            }
        }

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            result = DirectoryChooserDialogResult.OK;
            Close();
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            result = DirectoryChooserDialogResult.Cancel;
            Close();
        }

        private void OnUpButtonClick(object sender, RoutedEventArgs e) {
            model.ChangeToParentDirectory();
        }

        private void OnNewButtonClick(object sender, RoutedEventArgs e) {
            model.CreateDirectory();
        }

        /// <summary>
        /// Validators are added each time a node enters edit mode. One rejects names that break
        /// file-name rules; the other rejects a name already used by a sibling.
        /// </summary>
        private void OnTreeItemPanelItemEnteredEditMode(object sender, EventArgs e)
        {
            var panel = (TreeItemPanel)sender;
            var directoryModel = (DirectoryModel)panel.DataContext;

            /* 入力されたテキストボックスの値をチェック - ここから */
            panel.AddNameValidator(FileNameValidator.ValidateFileName); // ファイル名の制約をチェック
            panel.AddNameValidator(directoryModel.HasDuplicatedSibling); // 同じ階層に同名のディレクトリは作らせない。
            /* 入力されたテキストボックスの値をチェック - ここまで */
        }

        private void OnWindowStateChanged(object sender, WindowStateChangedEventArgs e)
        {
            if (e.NewWindowState == WindowState.Closed)
            {
                DirectoryModel selectedDirectory = model.SelectedDirectory;
                // Only OK passes a path; Cancel yields null whatever is selected.
                string selectedPath = result == DirectoryChooserDialogResult.Cancel ? null : selectedDirectory.Path;
                Closed(this, new DirectoryChooserDialogClosedEventArgs(result, selectedPath));
            }
        }
    }
}
