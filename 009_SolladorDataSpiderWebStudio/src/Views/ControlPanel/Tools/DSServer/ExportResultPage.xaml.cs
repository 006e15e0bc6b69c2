/*
 * Last export page, which shows the result from the shared ExportWizardViewModel and leaves Finish
 * as the only way out.
 */
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// Export 결과 페이지
    /// </summary>
    public partial class ExportResultPage : WizardDialogPage
    {
        private readonly ExportWizardViewModel viewModel;

        public ExportResultPage(ExportWizardViewModel viewModel)
        {
            InitializeComponent();

            this.viewModel = viewModel;
            DataContext = viewModel;
        }

        /// <summary>
        /// After the export has run, going back, moving on and cancelling are all turned off, so
        /// Finish closes the wizard.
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
