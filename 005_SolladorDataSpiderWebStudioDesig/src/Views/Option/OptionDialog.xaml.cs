/*
 * Modal options dialog whose DataContext is a fresh OptionViewModel holding a copy of the designer
 * config. OK saves that copy for the logged-in user and closes. Cancel closes without saving, so
 * edits made to the copy are dropped.
 */
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Config;
using Sollador.DataSpider.WebStudio.Views;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Infragistics.Controls.Interactions;
using System.Windows;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Option {
    public partial class OptionDialog : XamDialogWindow {
        public OptionDialog() {
            InitializeComponent();

            DataContext = new OptionViewModel();
        }

        public void Show(Panel owner) {
            DialogUtil.ShowModalDialog(owner, this);
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e) {
            string userName = Studio.StudioContext.LoginUser.Name;
            DesignerConfigModel configModel = ((OptionViewModel)DataContext).ConfigModel;
            // The response callback is empty, so nothing here reacts to the result of the save.
            DesignerConfigManager.Instance.Save(userName, configModel, delegate(Response resopnse) { });

            Close();
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e) {
            Close();
        }
    }
}
