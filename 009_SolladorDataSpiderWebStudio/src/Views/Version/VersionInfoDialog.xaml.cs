/*
 * Modal dialog that shows version information. Its close button runs a command that closes this
 * dialog, and Show opens the dialog modally over the given owner panel.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.Version
{
    /// <summary>
    /// Dialog that shows version information about DataSpider.
    /// </summary>
    public partial class VersionInfoDialog : XamDialogWindow
    {
        public VersionInfoDialog()
        {
            InitializeComponent();
            CloseButton.Command = new CloseCommand(this);
        }

        public void Show(Panel owner)
        {
            DialogUtil.ShowModalDialog(owner, this);
        }
    }
}
