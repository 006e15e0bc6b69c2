/*
 * Dialog window that shows a header and a block of text and closes on its OK button. The static
 * Show only creates the dialog and adds it to the panel, while the instance Show goes through
 * DialogUtil for a modal display confined to its container.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.Controls 
{
    public partial class DebugDialog 
        : XamDialogWindow
    {
        public DebugDialog()
            : this(string.Empty, string.Empty)
        {
        }

        public DebugDialog(string header, string text)
        {
            InitializeComponent();

            this.Header = header;
            this.TextBox.Text = text;
        }

        /// <summary>
        /// This is just for debug.
        /// </summary>
        public static void Show(Panel container, string text)
        {
            var dialog = new DebugDialog();
            dialog.TextBox.Text = text;
            container.Children.Add(dialog);
        }

        public void Show(Panel container)
        {
            DialogUtil.ShowModalDialog(container, this);
        }

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
