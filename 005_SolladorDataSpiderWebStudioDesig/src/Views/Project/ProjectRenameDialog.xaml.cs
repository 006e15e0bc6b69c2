/*
 * A dialog window whose code only loads its layout and closes itself from either button. Neither
 * handler reads, checks or applies a name.
 */
using System.Windows;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    public partial class ProjectRenameDialog : XamDialogWindow
    {
        public ProjectRenameDialog()
        {
            InitializeComponent();
        }

        private void CompleteButton_Click(object sender, RoutedEventArgs e) { this.Close(); }

        private void CancelButton_Click(object sender, RoutedEventArgs e) { this.Close(); }
    }
}
