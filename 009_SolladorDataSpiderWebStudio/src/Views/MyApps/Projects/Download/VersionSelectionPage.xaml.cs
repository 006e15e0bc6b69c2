/*
 * Wizard page that shows a grid of project versions and passes the chosen row to
 * VersionSelectionViewModel. The view model set as DataContext in the constructor is the same
 * object that ShowDialog's Closed handler later reads back from the page.
 */
using System.Windows;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Download;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Download
{
    public partial class VersionSelectionPage : WizardDialogPage
    {
        public VersionSelectionPage(VersionSelectionViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
            // The banner uses the same project name as the dialog header.
            BannerDescription = string.Format(ProjectDownloadStrings.BannerDescription, viewModel.ProjectName);
        }

        /// <summary>
        /// 버튼 초기화
        /// </summary>
        public override void InitButtons()
        {
            // The wizard has only this page, so Back and Next are hidden.
            BackButtonVisibility = Visibility.Collapsed;
            NextButtonVisibility = Visibility.Collapsed;
            IsCancelEnabled = true;

            var viewModel = (VersionSelectionViewModel) DataContext;
            // Lets the model set the Finish button's enabled state whenever the page's buttons are
            // initialised.
            viewModel.Model.ToggleFinishEnabled();
        }

        /// <summary>
        /// 버전 그리드 버전 선택 시
        /// </summary>
        /// <param name="sender">이벤트 발생자</param>
        /// <param name="e">이벤트 인자</param>
        private void OnVersionGridSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            // A change that only removes a selection brings no new rows, so it is ignored and the
            // view model is not called.
            if (e.NewSelectedItems.Count == 0)
            {
                return;
            }
            // Only the first newly selected row counts. Its Data is cast to ProjectVersionInfo
            // before being handed to the view model.
            Row newRow = e.NewSelectedItems[0];
            var viewModel = (VersionSelectionViewModel) DataContext;
            viewModel.SelectedVersionChanged((Models.Project.ProjectVersionInfo) newRow.Data);
        }
    }
}
