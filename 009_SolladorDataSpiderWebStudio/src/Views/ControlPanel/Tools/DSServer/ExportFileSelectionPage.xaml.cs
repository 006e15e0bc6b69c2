/*
 * Wizard page that picks a zip file for export. Pressing Next starts the export instead of
 * advancing; the page then moves on only when the view model raises ExportFinished. The file name
 * is validated when the page opens and on every path edit, and the browse button fills ExportFile
 * from a save dialog.
 */
#region Using Directives

using System;

using System.Windows;
using System.Windows.Controls;

using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

using Infragistics.Controls.Menus;

#endregion

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    public partial class ExportFileSelectionPage : WizardDialogPage
    {

        #region Private Fields

        readonly ExportWizardViewModel viewModel;

        SaveFileDialog saveDialog;

        #endregion

        #region Ctor

        public ExportFileSelectionPage(ExportWizardViewModel viewModel)
        {
            InitializeComponent();

            this.viewModel = viewModel;
            this.viewModel.ExportFinished += OnExportFinished;

            DataContext = viewModel;

            Opened += OnExportDirSelectionPageOpened;
            NextClicked += OnExportFileSelectionPageNextClicked;
        }

        #endregion

        #region Event Handling Methods

        void OnExportFinished(object sender, EventArgs e)
        {
            Next();
        }

        void OnExportDirSelectionPageOpened(object sender, EventArgs e)
        {
            viewModel.ExportFileNameValidation.Validate();
        }

        void OnExportFileSelectionPageNextClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling stops the wizard from moving on at once; advancing waits for
            // OnExportFinished to call Next.
            e.Cancel = true;
            viewModel.ExecuteExport();
        }

        void OnExportDirPathTextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel.ExportFileNameValidation.Validate();
        }

        void OnBrowseButtonClick(object sender, RoutedEventArgs e)
        {
            saveDialog = new SaveFileDialog {
                Filter = Filters.ToFilterString(Filter.ZipFiles)
            };
            var result = saveDialog.ShowDialog();
            // ShowDialog returns a nullable bool. A null or false result is treated as cancel, and
            // ExportFile stays unchanged.
            if (result.GetValueOrDefault(false)) {
                viewModel.ExportFile = new ExportWizardViewModel.ExportFileInfo(saveDialog);
            }
        }

        #endregion

    }
}
