/*
 * Builds the panel that launches the server export and import wizards. The constructor fills the
 * message texts with the product abbreviation. It then guards both wizard buttons against repeated
 * clicks and disables them for non-root users. Each button click builds a fixed-size WizardDialog
 * and creates that wizard's view model over the dialog's button model. The click handler then
 * appends the pages in order and shows the dialog inside the layout root of the DSServerMainPanel
 * found under the application panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// ServerMigrationPanel.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ServerMigrationPanel : UserControl
    {
        /// <summary>
        /// ServerMigrationPanel 생성자
        /// </summary>
        public ServerMigrationPanel()
        {
            // Must run first, because InitMessages and InitButtons set properties on elements that
            // the XAML creates.
            InitializeComponent();
            InitMessages();
            InitButtons();
        }

        /// <summary>
        /// Message 텍스트를 초기화한다.
        /// </summary>
        private void InitMessages()
        {
            // Each message is a format string whose placeholder receives the product abbreviation.
            HeaderMessage.Text = string.Format(DSServerStrings.ServerMigrationHeaderMessage, 
                                               ProductInfo.Abbreviation);
            ExportMessage.Text = string.Format(DSServerStrings.ServerMigrationExportMessage, 
                                               ProductInfo.Abbreviation);
            ImportMessage.Text = string.Format(DSServerStrings.ServerMigrationImportMessage, 
                                               ProductInfo.Abbreviation);
        }

        /// <summary>
        /// 버튼을 초기화한다.
        /// </summary>
        private void InitButtons()
        {
            // 중복 실행 방지 핸들러 추가
            ControlUtil.AddDoubleClickPreventer(ExportWizardButton);
            ControlUtil.AddDoubleClickPreventer(ImportWizardButton);

            // Checked once at construction, so a later change of login user does not change these
            // buttons' enabled state here.
            if (Studio.StudioContext.LoginUser.IsRoot == false)
            {
                ExportWizardButton.IsEnabled = false;
                ImportWizardButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// 내보내기 마법사 버튼이 눌렸을 때 발생하는 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnExportWizardButtonClick(object sender, RoutedEventArgs e)
        {
            var wizardDialog = new WizardDialog(string.Format(DSServerStrings.ExportWizardDialogHeader,
                                                              ProductInfo.Abbreviation));
            // Size and minimum size are both 550 by 460, so the dialog can grow but never shrink
            // below its starting size.
            wizardDialog.Width = 550;
            wizardDialog.Height = 460;
            wizardDialog.MinWidth = 550;
            wizardDialog.MinHeight = 460;

            var viewModel = new ExportWizardViewModel(Studio.Instance.ViewModel.StudioContext, wizardDialog.ButtonModel);
            // Pages appear in the order appended: item selection, options, file selection, then
            // result. Only the first page also receives the dialog itself.
            wizardDialog.Append(new ExportItemSelectionPage(wizardDialog, viewModel));
            wizardDialog.Append(new ExportOptionPage(viewModel));
            wizardDialog.Append(new ExportFileSelectionPage(viewModel));
            wizardDialog.Append(new ExportResultPage(viewModel));

            wizardDialog.Show(GetDSServerLayoutRoot());
        }

        /// <summary>
        /// 가져오기 마법사 버튼이 눌렸을 때 발생하는 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 발생시 전달되는 파라메터</param>
        private void OnImportWizardButtonClick(object sender, RoutedEventArgs e)
        {
            var wizardDialog = new WizardDialog(string.Format(DSServerStrings.ImportWizardDialogHeader, 
                                                              ProductInfo.Abbreviation));
            wizardDialog.Width = 550;
            wizardDialog.Height = 460;
            wizardDialog.MinWidth = 550;
            wizardDialog.MinHeight = 460;

            // Unlike export, this view model takes only the button model, and the wizard has just
            // two pages: file selection, then result.
            var viewModel = new ImportWizardViewModel(wizardDialog.ButtonModel);
            wizardDialog.Append(new ImportFileSelectionPage(viewModel));
            wizardDialog.Append(new ImportResultPage(viewModel));

            wizardDialog.Show(GetDSServerLayoutRoot());
        }

        /// <summary>
        /// DSServerMainPanel 의 LayoutRoot 를 가져오는 메소드
        /// </summary>
        /// <returns>DSServerMainPanel 의 LayoutRoot</returns>
        private Panel GetDSServerLayoutRoot()
        {
            // 'Panel LayoutRoot' property에 접근하기 위해 찾아준다.
            var parent = ControlUtil.FindChild<DSServerMainPanel>(MainPanel.ApplicationPanel);
            // The wizard is shown over the main panel's layout root rather than over this panel,
            // so it covers the whole server tool area.
            return parent.LayoutRoot;
        }
    }
}
