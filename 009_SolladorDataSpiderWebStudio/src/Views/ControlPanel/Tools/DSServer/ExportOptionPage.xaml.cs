/*
 * Code-behind for the export option page, which only binds its view to the ExportWizardViewModel
 * shared by the export pages.
 */
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// Export Option 페이지
    /// </summary>
    public partial class ExportOptionPage : WizardDialogPage
    {
        private readonly ExportWizardViewModel viewModel;

        public ExportOptionPage(ExportWizardViewModel viewModel)
        {
            InitializeComponent();

            this.viewModel = viewModel;
            // Bindings in the view read and write the option values on the shared model.
            DataContext = viewModel;
        }
    }
}
