/*
 * Code-behind for a modal dialog that shows the alerts held by its AlertDialogViewModel
 * DataContext. The OK button closes the dialog, and the copy button joins all alerts into one text
 * and places it on the clipboard.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views {
    public partial class AlertDialog : XamDialogWindow {
        public AlertDialog() {
            InitializeComponent();
            OKButton.Click += OnOkButtonClick;
            CopyToClipboardButton.Click += OnCopyToClipboardButtonClick;
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// Each alert becomes its message, followed by its detail on the next line when one is
        /// present, and a blank line separates alerts. For example, alert A with detail d and alert
        /// B without a detail give "A", newline, "d", blank line, "B". The cast requires
        /// DataContext to be an AlertDialogViewModel.
        /// </summary>
        private void OnCopyToClipboardButtonClick(object sender, RoutedEventArgs e) {
            AlertDialogViewModel viewModel = (AlertDialogViewModel)DataContext;
            StringBuilder builder = new StringBuilder();
            int i = 0;
            foreach (AlertMessage alert in viewModel.AlertMessages) {
                // i counts the alerts already written, so the separator goes only between alerts
                // and never before the first one.
                if (i > 0) {       //separator
                    builder.AppendLine();
                    builder.AppendLine();
                }
                builder.Append(alert.Message);
                if(alert.IsDetailAvailable) {
                    builder.AppendLine();
                    builder.Append(alert.Detail);
                }
                i++;
            }
            Clipboard.SetText(builder.ToString());
        }
    }
}
