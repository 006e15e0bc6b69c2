/*
 * Dialog shown modally over an owner panel through DialogUtil.ShowModalDialog; its OK button only
 * closes it.
 */
using System.Windows;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Infragistics.Controls.Interactions;
namespace Sollador.DataSpider.WebStudio.Views.TriggerRetry.Dialog
{
    public partial class InputDataDialog : XamDialogWindow
    {
        public InputDataDialog()
        {
            InitializeComponent();
        }

        public void Show(System.Windows.Controls.Panel owner)
        {
            DialogUtil.ShowModalDialog(owner, this);
        }

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            // Closes without reading or returning any entered data here.
            Close();
        }
    }
}
