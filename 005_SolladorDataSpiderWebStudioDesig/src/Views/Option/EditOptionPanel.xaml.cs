/*
 * Asks the user to confirm clearing the recent-project history, and only on Yes asks the shared
 * designer config manager to clear it; the confirmation dialog is shown over the studio's main
 * content panel.
 */
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Config;
using Sollador.DataSpider.WebStudio.Resources.Designer.Option;
using Sollador.DataSpider.WebStudio.Views;
using Sollador.DataSpider.WebStudio.Views.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Option {
    public partial class EditOptionPanel : UserControl {
        public EditOptionPanel() {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on button click. The Closed handler runs after the user answers, so nothing is
        /// cleared before confirmation. Its response callback is empty, so the outcome of the clear
        /// is never reported.
        /// </summary>
        public void OnClearRecentProjectButtonClick(object sender, RoutedEventArgs e) {
            ConfirmDialog dialog = new ConfirmDialog(DesignerOptionStrings.EditOptionPanelResetProjectHitoryConfirmationDialogTitle,
                DesignerOptionStrings.EditOptionPanelResetProjectHitoryConfirmationDialogMessage);
            dialog.Closed += delegate(object s, ConfirmDialogResult a) {
                if (a.Option == ConfirmDialogOption.Yes) {
                    DesignerConfigManager.Instance.ClearRecentProject(delegate(Response resopnse) { });
                }
            };
            dialog.Show(Studio.MainContentPanel);
        }
    }
}
