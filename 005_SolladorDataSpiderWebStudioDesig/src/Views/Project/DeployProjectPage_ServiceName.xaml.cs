/*
 * Wizard page for the deploy service name; its Next and Finish buttons follow the view model's
 * name validity each time the view model reports changed errors.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    public partial class DeployProjectPage_ServiceName : WizardDialogPage
    {
        public DeployProjectPage_ServiceName(DeployProjectPage_ServiceNameViewModel viewModel)
        {
            this.InitializeComponent();

            // Binding source 값이 바뀔 때, Check Box의 checked 상태가 바뀔 때 (Direct, OnLostFocus, OnPropertyChanged 방식 모두 해당)
            this.NameTextBox.TextChanged += TextBoxInputHelper.NewHandler();

            // The buttons change only when ErrorsChanged is raised, so until the first validation
            // they keep the page's starting values; Cancel is turned on again at every change.
            viewModel.ErrorsChanged += (s, e) =>
            {
                this.IsNextEnabled = viewModel.IsNameValid;
                this.IsFinishEnabled = viewModel.IsNameValid;
                this.IsCancelEnabled = true;
            };

            // Runs after InitializeComponent because the information pane exists only once the
            // XAML has loaded.
            this.InitializeLocalizeValue();
        }

        /// <summary>
        /// 지역화 리소스 값 설정
        /// </summary>
        private void InitializeLocalizeValue()
        {
            this.CompareProjectWithServiceInfomationPane.Header = ProjectStrings.CompareProjectWithServiceHeader;
            this.CompareProjectWithServiceInfomationPane.Message = ProjectStrings.NextPageProjectServiceCompareDescription;
        }
    }
}
