/*
 * Modal dialog that lists a set of strings and closes from its OK button. ShowDialog builds the
 * dialog and sets ItemsSource, whose change callback copies the value onto the named ListBox. It
 * then shows the dialog modally over the studio's main content panel. After loading, focus goes to
 * the OK button.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Interactions;
using Sollador.DataSpider.WebStudio.Views.Controls;
using static Sollador.DataSpider.WebStudio.Views.Studio;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Editor
{
    public partial class ShowNotCopyableLogicsDialog : XamDialogWindow
    {
        /// <summary>
        /// Each change is copied straight to the ListBox, so setting the property in an object
        /// initializer fills the list before the dialog is shown.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(ShowNotCopyableLogicsDialog), new PropertyMetadata(
                (d, e) => ((ShowNotCopyableLogicsDialog)d).ListBox.ItemsSource = (IEnumerable)e.NewValue));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ShowNotCopyableLogicsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A string array is accepted because it implements IEnumerable.
        /// </summary>
        public static void ShowDialog(string[] items)
        {
            var dialog = new ShowNotCopyableLogicsDialog
            {
                ItemsSource = items
            };
            DialogUtil.ShowModalDialog(MainContentPanel, dialog);
        }

        /// <summary>
        /// Focusing is queued on the dispatcher, so it runs after the current Loaded handling
        /// completes.
        /// </summary>
        private void MessageDialog_Loaded(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(() => OKButton.Focus());
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
