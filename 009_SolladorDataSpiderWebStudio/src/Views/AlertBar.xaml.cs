/*
 * Code-behind for a bar that collects alert messages in its own AlertBarViewModel, which is also
 * its DataContext. Clicking the bar opens a modal AlertDialog built from an array snapshot of the
 * alerts and then clears them. The close button clears the alerts without showing them.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views {
    public partial class AlertBar : UserControl {
        private readonly AlertBarViewModel viewModel;

        public AlertBar() {
            InitializeComponent();
            viewModel = new AlertBarViewModel();
            DataContext = viewModel;
            Bar.Click += OnBarClick;
            CloseButton.Click += OnCloseButtonClick;
        }

        public void Add(string message, string detail) {
            viewModel.Add(message, detail);
        }

        private void OnBarClick(object sender, RoutedEventArgs e) {
            AlertDialog dialog = new AlertDialog();
            dialog.DataContext = new AlertDialogViewModel(viewModel.Alerts);
            DialogUtil.ShowModalDialog(dialog);
            viewModel.Clear();
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e) {
            viewModel.Clear();
        }
    }
}
