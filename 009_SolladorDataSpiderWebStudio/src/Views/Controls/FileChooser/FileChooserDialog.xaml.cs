/*
 * Runs a modal file picker. The constructors build a view model from the initial path, charset and
 * file-system type, subscribe to its file-created, approve-completed and overwriting events, and
 * bind it as the data context. Grid, toolbar and button handlers forward user actions to the view
 * model, which raises events back here. Approval, whether direct or after a Yes in the overwrite
 * confirmation, records OK with the path and charset and closes the window; Cancel records empty
 * values. The recorded outcome reaches subscribers only when the window state becomes Hidden.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using Infragistics.Controls.Grids;
using Infragistics.Controls.Interactions;

using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Files;

namespace Sollador.DataSpider.WebStudio.Views.Controls.FileChooser
{
    public partial class FileChooserDialog : XamDialogWindow
    {

        #region Events
        /// <summary>
        /// Starts as an empty lambda, so OnWindowStateChanged can invoke it without a null check
        /// even when nobody has subscribed.
        /// </summary>
        private EventHandler<FileChooserDialogClosedEventArgs> _closed = (sender, e) => {};
        public event EventHandler<FileChooserDialogClosedEventArgs> Closed
        {
            add { _closed += value; }
            remove { _closed -= value; }
        }
        #endregion  // Events

        #region Fields
        private readonly FileChooserViewModel viewModel;

        /// <summary>
        /// These defaults mean a dialog that is hidden without going through HandleApprove reports
        /// Cancel with an empty path and charset.
        /// </summary>
        private FileChooserDialogResult result = FileChooserDialogResult.Cancel;
        private string path = string.Empty;
        private string charset = string.Empty;
        #endregion  // Fields

        #region Constructors
        /// <summary>
        /// Every shorter constructor chains down to the three-argument one, defaulting the path and
        /// charset to null and the type to DataSpider.
        /// </summary>
        public FileChooserDialog()
            : this(null)
        {
        }

        public FileChooserDialog(string path)
            : this(path, FileSystemType.DataSpider)
        {
        }

        public FileChooserDialog(string path, string charset)
            : this(path, charset, FileSystemType.DataSpider)
        {
        }

        public FileChooserDialog(string path, FileSystemType type)
            : this(path, null, type)
        {
        }       
 
        public FileChooserDialog(string path, string charset, FileSystemType type)
        {
            // This has to run first, because Previewer and the other named elements used below
            // come from the XAML.
            InitializeComponent();

            viewModel = new FileChooserViewModel(path, charset, type);
            viewModel.FileCreated += OnFileCreated;
            viewModel.ApproveCompleted += OnApproveCompleted;
            viewModel.Overwriting += OnOverwriting;

            DataContext = viewModel;
            Previewer.FileSystemType = type;
        }
        #endregion  // Constructors

        #region Methods
        public void AddFilter(FileFilter filter)
        {
            // A filter whose extension list is null or empty is silently skipped, but the filter
            // itself must not be null because it is dereferenced.
            if (filter.FileExtensions != null && filter.FileExtensions.Length > 0)
            {
                viewModel.FilterModel.AddFilter(filter);
            }
        }

        public void ShowOpenDialog()
        {
            // The mode is set before showing, and it is the only difference between the open and
            // save variants.
            viewModel.Mode = FileChooserMode.Open;
            DialogUtil.ShowModalDialog(Studio.MainContentPanel, this, d => FileNameTextBox);
        }

        public void ShowSaveDialog()
        {
            viewModel.Mode = FileChooserMode.Save;
            DialogUtil.ShowModalDialog(Studio.MainContentPanel, this, d => FileNameTextBox);
        }
        #endregion  // Methods

        #region Handlers
        /// <summary>
        /// Both direct approval and a confirmed overwrite use this. The fields are stored before
        /// Close so the Hidden-state handler can read them when it raises Closed.
        /// </summary>
        private void HandleApprove(string path, string charset)
        {
            this.result = FileChooserDialogResult.OK;
            this.path = path;
            this.charset = charset;
            this.Close();
        }
        #endregion

        #region Event Handlers
        #region ViewModel
        /// <summary>
        /// Looks up the grid row whose item path equals the new file's path and puts its Name cell
        /// into edit mode.
        /// </summary>
        private void OnFileCreated(object sender, FileCreatedEventArgs e)
        {
            Row r = GetRowFor(e.Path);

            r.Cells["Name"].IsActive = true;
            FileListGrid.EnterEditMode(r, r.Cells["Name"]);
        }

        private void OnApproveCompleted(object sender, ApproveEventArgs e)
        {
            HandleApprove(e.Path, e.Charset);
        }

        private void OnOverwriting(object sender, ApproveEventArgs e)
        {
            // The pending ApproveEventArgs is stashed in Tag so the confirmation's close handler
            // can recover the path and charset.
            ConfirmDialog dialog = new ConfirmDialog(ControlsStrings.OverwriteConfTitle, string.Format(ControlsStrings.OverwriteConfMessage, e.Path));
            dialog.Closed += OnOverwriteConfDialogClosed;
            dialog.Tag = e;
            dialog.Show(Studio.MainContentPanel);
        }

        private void OnOverwriteConfDialogClosed(object sender, ConfirmDialogResult e)
        {
            // Any option other than Yes leaves this dialog open with its recorded result
            // unchanged.
            if (e.Option == ConfirmDialogOption.Yes)
            {
                ConfirmDialog dialog = (ConfirmDialog) sender;
                ApproveEventArgs args = (ApproveEventArgs) dialog.Tag;
                HandleApprove(args.Path, args.Charset);
            }
        }
        #endregion
        #region UI Elements
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            // Clears any earlier values, so Closed reports Cancel with empty strings.
            this.result = FileChooserDialogResult.Cancel;
            this.path = string.Empty;
            this.charset = string.Empty;
            this.Close();
        }

        private void OnApproveButtonClick(object sender, RoutedEventArgs e)
        {
            viewModel.Approve();
        }

        private void OnFileFilterComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the filter makes the view model re-list the files under the new selection.
            viewModel.Refresh();
        }

        private void OnFileListGridCellDoubleClicked(object sender, CellClickedEventArgs e)
        {   
            Cell cell = e.Cell;
            // Only data rows carry a FileListItem, so double-clicks on any other row type are
            // ignored.
            if (cell.Row.RowType == RowType.DataRow)
            {
                FileListItem item = (FileListItem) cell.Row.Data;

                viewModel.Open(item);
            }
        }

        private void OnFileListGridSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            SelectedRowsCollection rows = FileListGrid.SelectionSettings.SelectedRows;
            // Only the first selected row is used. An empty selection leaves both the view model
            // and the previewer untouched.
            if (rows.Count > 0)
            {
                FileListItem item = (FileListItem)rows[0].Data;

                viewModel.Select(item);

                Previewer.Path = item.Path;
            }
        }

        private void OnToolBarDirectoryDropDownClosed(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            // Closing the directory drop-down with empty toolbar text loads nothing.
            if (!string.IsNullOrEmpty(ToolBar.Text))
            {
                viewModel.LoadFiles(ToolBar.Text);
            }
        }

        private void OnToolBarUpButtonClick(object sender, RoutedEventArgs e)
        {
            viewModel.ChangeToParent();
        }

        private void OnToolBarNewButtonClick(object sender, RoutedEventArgs e)
        {
            viewModel.Mkdir();
        }
        #endregion

        #region Etc
        private Row GetRowFor(string path)
        {
            // A linear scan using ordinal, case-sensitive string equality on the item path;
            // returns null when no row matches.
            foreach (Row row in FileListGrid.Rows)
            {
                FileListItem item = (FileListItem) row.Data;
                if (item.Path == path)
                {
                    return row;
                }
            }

            return null;
        }

        private void OnWindowStateChanged(object sender, WindowStateChangedEventArgs e)
        {
            // Closed is raised on each transition to Hidden. It carries whatever HandleApprove or
            // the Cancel handler last recorded, or the initial Cancel.
            if (e.NewWindowState == Infragistics.Controls.Interactions.WindowState.Hidden)
            {
                this._closed(this, new FileChooserDialogClosedEventArgs(result, path, charset));
            }
        }
        #endregion
        #endregion // Event Handlers
    }

    /// <summary>
    /// An immutable snapshot of the dialog outcome that is passed to Closed subscribers.
    /// </summary>
    public class FileChooserDialogClosedEventArgs : EventArgs
    {
        #region Fields
        private readonly FileChooserDialogResult result;
        private readonly string path;
        private readonly string charset;
        #endregion  // Fields

        #region Constructors
        public FileChooserDialogClosedEventArgs(FileChooserDialogResult result, string path, string charset)
        {
            this.result = result;
            this.path = path;
            this.charset = charset;
        }
        #endregion  // Constructors

        #region Properties
        public FileChooserDialogResult Result
        {
            get { return result; }
        }

        public string Path
        {
            get { return path; }
        }

        public string Charset
        {
            get { return charset; }
        }
        #endregion  // Properties
    }
}
