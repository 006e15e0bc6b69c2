/*
 * Final import page, which shows the result from the shared ImportWizardViewModel with a restart
 * notice carrying the product abbreviation.
 */
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// Import 결과 페이지
    /// </summary>
    public partial class ImportResultPage
    {
        private readonly ImportWizardViewModel viewModel;

        public ImportResultPage(ImportWizardViewModel viewModel)
        {
            InitializeComponent();

            this.viewModel = viewModel;
            DataContext = viewModel;

            // The reboot notice is filled in from a resource format string.
            RebootMessage.Text = string.Format(DSServerStrings.ImportRequiresRebootMessage, ProductInfo.Abbreviation);
        }

        /// <summary>
        /// Once the import has run, only Finish is enabled: no going back, moving on or cancelling.
        /// </summary>
        public override void InitButtons()
        {
            IsBackEnabled = false;
            IsNextEnabled = false;
            IsFinishEnabled = true;
            IsCancelEnabled = false;
        }
    }
}
