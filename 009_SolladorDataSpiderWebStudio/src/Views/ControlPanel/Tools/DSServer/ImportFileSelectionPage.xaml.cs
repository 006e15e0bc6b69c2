/*
 * First import page: the user enters or browses for a file, and the name is validated when the
 * page opens and on each edit. Pressing Next does not advance. It cancels the move and starts the
 * import on ImportWizardViewModel. The page moves forward only when the view model raises
 * ImportFinished.
 */
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using System.Windows;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// Import File 선택 페이지
    /// </summary>
    public partial class ImportFileSelectionPage
    {
        private readonly ImportWizardViewModel viewModel;

        public ImportFileSelectionPage(ImportWizardViewModel viewModel)
        {
            InitializeComponent();

            this.viewModel = viewModel;
            this.viewModel.ImportFinished += OnImportFinished;
            DataContext = viewModel;

            Opened += OnImportFileSelectionPageOpened;
            NextClicked += OnImportFileSelectionPageNextClicked;
            
            ImportWarning.Text = string.Format(DSServerStrings.ImportWarningMessage, ProductInfo.Abbreviation);
        }

        private void OnImportFinished(object sender, System.EventArgs e)
        {
            // Advances to the result page once the import has completed.
            Next();
        }

        private void OnImportFileSelectionPageOpened(object sender, System.EventArgs e)
        {
            // Validates on open, so the initial file name state shows before the user types.
            viewModel.FileNameValidation.Validate();
        }

        private void OnImportFileSelectionPageNextClicked(object sender, CancelEventArgs e)
        {
            // Cancelling keeps the wizard on this page while the import runs; OnImportFinished
            // advances it later.
            e.Cancel = true;
            viewModel.ExecuteImport();
        }

        private void OnFileNameTextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel.FileNameValidation.Validate();
        }

        private void OnBrowseButtonClick(object sender, RoutedEventArgs e)
        {
            // Single-file picker; a null result from ShowDialog is treated like Cancel, leaving
            // the current file unchanged.
            var dialog = new OpenFileDialog {Multiselect = false};
            if (dialog.ShowDialog() ?? false)
            {
                viewModel.ImportFile = dialog.File;
            }
        }
    }
}
