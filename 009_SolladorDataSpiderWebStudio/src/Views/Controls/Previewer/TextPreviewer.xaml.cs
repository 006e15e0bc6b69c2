/*
 * Shows a text preview through a PreviewerViewModel it owns and uses as DataContext. The
 * FileSystemType and Path dependency properties forward to the view model's Init and Open through
 * their change callbacks. When the view model's content changes, the preview box background
 * becomes transparent for no content and white otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Sollador.DataSpider.WebStudio.Models.FileSystem;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Previewer
{
    public partial class TextPreviewer
    {
        public static readonly DependencyProperty FileSystemTypeProperty = DependencyProperty.Register(
            "FileSystemType", typeof (FileSystemType), typeof (TextPreviewer),
            new PropertyMetadata((d, e) => ((TextPreviewer)d).viewModel.Init((FileSystemType)e.NewValue)));

        public FileSystemType FileSystemType
        {
            get { return (FileSystemType)GetValue(FileSystemTypeProperty); }
            set { SetValue(FileSystemTypeProperty, value); }
        }

        public static readonly DependencyProperty PathProperty = DependencyProperty.Register(
            "Path", typeof (string), typeof (TextPreviewer),
            new PropertyMetadata((d, e) => ((TextPreviewer)d).viewModel.Open((string)e.NewValue)));

        public string Path
        {
            get { return (string)GetValue(PathProperty); }
            set { SetValue(PathProperty, value); }
        }

        private readonly PreviewerViewModel viewModel;

        public TextPreviewer()
        {
            InitializeComponent();

            viewModel = new PreviewerViewModel();
            viewModel.ContentChanged += OnContentChanged;

            DataContext = viewModel;

            // Init runs only through the property callback, which WPF calls only when the value
            // differs from the current one.
            FileSystemType = FileSystemType.ServerLocal;
        }

        private void OnContentChanged(object sender, EventArgs e)
        {
            // Null content means the entry was not accepted, so the box turns transparent instead
            // of showing an empty white page.
            if (viewModel.Content == null)
            {
                PreviewTextBox.Background = new SolidColorBrush(Colors.Transparent);
            }
            else
            {
                PreviewTextBox.Background = new SolidColorBrush(Colors.White);
            }
        }
    }
}
