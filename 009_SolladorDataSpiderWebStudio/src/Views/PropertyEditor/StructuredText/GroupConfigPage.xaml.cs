/*
 * Wizard page that edits one StructuredGroup through a GroupConfigViewModel set as its
 * DataContext. Only Finish and Cancel are offered. Finish hands the edits to the view model, and
 * each change to the group-name text reruns validation, which in turn enables or disables Finish
 * through the shared ButtonModel.
 */
using System.Windows.Controls;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;


namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public partial class GroupConfigPage : WizardDialogPage
    {
        readonly GroupConfigViewModel viewModel;

        public GroupConfigPage(ConfigType configType, StructuredGroup group, ButtonModel buttonModel)
        {
            InitializeComponent();
            viewModel = new GroupConfigViewModel(configType, group, buttonModel);
            DataContext = viewModel;
            // Finish runs the view model's write-back. The CancelEventArgs is left untouched, so
            // the page never cancels the finish here.
            this.FinishClicked += new System.EventHandler<CancelEventArgs>(StructuredGroupConfigPage_FinishClicked);
        }

        public override void InitButtons()
        {
            // The single-page dialog hides Back and Next and leaves Finish and Cancel enabled.
            IsFinishEnabled = true;
            IsCancelEnabled = true;
            BackButtonVisibility = System.Windows.Visibility.Collapsed;
            NextButtonVisibility = System.Windows.Visibility.Collapsed;
        }

        void StructuredGroupConfigPage_FinishClicked(object sender, CancelEventArgs e)
        {
            viewModel.Finish();
        }

        private void GroupName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Validation runs on every keystroke, so Finish tracks the current name immediately.
            viewModel.ValidationService.Validate();
        }
    }
}
