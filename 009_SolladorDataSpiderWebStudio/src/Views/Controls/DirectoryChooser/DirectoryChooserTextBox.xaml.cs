/*
 * Text box with a browse button for entering a directory path, exposing Path and FileSystemType as
 * dependency properties. Browsing opens a DirectoryChooserDialog at the trimmed current text, and
 * OK writes the chosen path to Path. The Path callback copies the value into the text box, whose
 * TextChanged handler writes it back to Path and raises PathChanged. As a result, both typing and
 * browsing end in PathChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.FileSystem;

namespace Sollador.DataSpider.WebStudio.Views.Controls.DirectoryChooser 
{
    public partial class DirectoryChooserTextBox : UserControl
    {
        private EventHandler pathChanged;
        public event EventHandler PathChanged {
            add { pathChanged += value; }
            remove { pathChanged -= value; }
        }

        public static readonly DependencyProperty PathProperty =
            DependencyProperty.Register("Path", typeof(string), typeof(DirectoryChooserTextBox),
                                        new PropertyMetadata(String.Empty, (d, e) => {
                                            // Setting Path or Text to the value it already holds
                                            // raises no further change, which stops the property
                                            // and the text box from looping.
                                            var value = (string)e.NewValue;
                                            ((DirectoryChooserTextBox)d).Path = value;
                                            ((DirectoryChooserTextBox)d).PathTextBox.Text = value;
                                        }));

        public static readonly DependencyProperty FileSystemTypeProperty =
            DependencyProperty.Register("FileSystemType", typeof(FileSystemType), typeof(DirectoryChooserTextBox),
                                        new PropertyMetadata(FileSystemType.DataSpider,
                                                             (d, e) => ((DirectoryChooserTextBox)d).FileSystemType = (FileSystemType)e.NewValue));

        public DirectoryChooserTextBox()
        {
            InitializeComponent();
        }

        public string Path
        {
            get { return (String)GetValue(PathProperty); }
            set { SetValue(PathProperty, value); }
        }

        public FileSystemType FileSystemType
        {
            get { return (FileSystemType)GetValue(FileSystemTypeProperty); }
            set { SetValue(FileSystemTypeProperty, value); }
        }

        /// <summary>
        /// The dialog gets this control's file-system type, so its tree shows the same kind of file
        /// system.
        /// </summary>
        private void OnBrowseButtonClick(object sender, RoutedEventArgs e)
        {
            var dialog = new DirectoryChooserDialog(PathTextBox.Text.Trim(), FileSystemType);
            dialog.Closed += (s, ev) => {
                // On Cancel the path stays as it was.
                if (ev.Result == DirectoryChooserDialogResult.OK) {
                    Path = ev.Path;
                }
            };
            dialog.ShowDialog();
        }

        private void OnPathTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            Path = PathTextBox.Text;
            if (pathChanged != null) {
                pathChanged(this, EventArgs.Empty);
            }
        }
    }
}
