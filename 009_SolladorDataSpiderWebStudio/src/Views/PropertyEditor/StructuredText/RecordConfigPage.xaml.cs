/*
 * A single-page wizard page for adding or editing a record. It builds a RecordConfigViewModel from
 * its arguments and uses it as the DataContext, hands the Finish click to the view model to
 * commit, and revalidates on each record-name change so the Finish button follows validation.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public partial class RecordConfigPage : WizardDialogPage
    {
        readonly RecordConfigViewModel viewModel;

        public RecordConfigPage(ConfigType configType, StructuredRecord record, ButtonModel buttonModel)
        {
            InitializeComponent();

            Assert.NotNull(record, "StructuredRecord");
            Assert.NotNull(buttonModel, "ButtonModel");

            viewModel = new RecordConfigViewModel(configType, record, buttonModel);
            DataContext = viewModel;

            // Finish is the only path that writes the edited values back into the record.
            FinishClicked += new EventHandler<CancelEventArgs>(StructuredRecordConfigPage_FinishClicked);
        }

        /// <summary>
        /// Back and Next are hidden because the wizard has just this one page; only Finish and
        /// Cancel are offered.
        /// </summary>
        public override void InitButtons()
        {
            IsFinishEnabled = true;
            IsCancelEnabled = true;

            BackButtonVisibility = Visibility.Collapsed;
            NextButtonVisibility = Visibility.Collapsed;
        }

        private void StructuredRecordConfigPage_FinishClicked(object sender, CancelEventArgs e)
        {
            viewModel.Finish();
        }

        private void RecordName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs validation on every keystroke; the view model's ValidationExecuted handler then
            // enables or disables Finish.
            viewModel.ValidationService.Validate();
        }
    }
}
