/*
 * Pairs a path text box with a browse button. The Path dependency property and the text box mirror
 * each other: typing sets Path and raises PathChanged, while setting Path from code or a binding
 * writes the text box through the property callback. Browsing opens FileChooserDialog in open mode
 * with the current file-system type, and an OK result writes the chosen path back into Path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Sollador.DataSpider.WebStudio.Models.FileSystem;

namespace Sollador.DataSpider.WebStudio.Views.Controls.FileChooser
{
    public partial class FileChooserTextBox : UserControl
    {
        #region DependencyProperties
        public static readonly DependencyProperty PathProperty
            = DependencyProperty.Register("Path", typeof (string), typeof (FileChooserTextBox),
                                          new PropertyMetadata(string.Empty,
                                                               (d, e) =>
                                                                   {
                                                                       // The callback assigns Path its own new value, which
                                                                       // raises no further change, and then copies the
                                                                       // value into the text box so external sets show up
                                                                       // on screen.
                                                                       string path = (string) e.NewValue;
                                                                       ((FileChooserTextBox) d).Path = path;
                                                                       ((FileChooserTextBox) d).PathTextBox.Text = path;
                                                                   }));

        public string Path
        {
            get { return (string) GetValue(PathProperty); }
            set { SetValue(PathProperty, value); }
        }

        /// <summary>
        /// Defaults to DataSpider; the value is handed to the dialog when browsing.
        /// </summary>
        public static readonly DependencyProperty FileSystemTypeProperty
            = DependencyProperty.Register("FileSystemType", typeof (FileSystemType), typeof (FileChooserTextBox),
                                          new PropertyMetadata(FileSystemType.DataSpider,
                                                               (d, e) =>
                                                               ((FileChooserTextBox)d).FileSystemType = (FileSystemType) e.NewValue));

        public FileSystemType FileSystemType
        {
            get { return (FileSystemType) GetValue(FileSystemTypeProperty); }
            set { SetValue(FileSystemTypeProperty, value); }
        }
        #endregion  // DependencyProperties

        #region Events
        /// <summary>
        /// Stays null until someone subscribes, which is why the raise below checks it.
        /// </summary>
        private EventHandler pathChanged;
        public event EventHandler PathChanged
        {
            add { pathChanged += value; }
            remove { pathChanged -= value; }
        }
        #endregion  // Events

        #region Constructors
        public FileChooserTextBox()
        {
            InitializeComponent();
        }
        #endregion  // Constructors

        #region Event Handlers
        private void OnPathTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // Path is updated from the text before PathChanged fires, so handlers already see the
            // new value.
            Path = PathTextBox.Text;
            if (pathChanged != null)
            {
                pathChanged(this, EventArgs.Empty);
            }
        }

        private void OnBrowseButtonClick(object sender, RoutedEventArgs e)
        {
            // The text is trimmed. An absolute path is replaced by its parent's absolute path as
            // the dialog's initial path, while relative or empty text is passed through as is.
            string path = PathTextBox.Text.Trim();

            path = FilePath.IsAbsolute(path) ? new FilePath(path).ParentAbsolutePath : path;

            FileChooserDialog dialog = new FileChooserDialog(path, FileSystemType);
            dialog.Closed += OnFileChooserDialogClosed;
            dialog.ShowOpenDialog();
        }

        private void OnFileChooserDialogClosed(object sender, FileChooserDialogClosedEventArgs e)
        {
            // Cancel leaves Path unchanged. On OK, setting Path also refreshes the text box
            // through the property callback.
            if (e.Result == FileChooserDialogResult.OK)
            {
                Path = e.Path;
            }
        }
        #endregion  // Event Handlers
    }
}
