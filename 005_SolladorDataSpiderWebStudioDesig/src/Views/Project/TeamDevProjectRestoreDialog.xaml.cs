namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Sollador.DataSpider.WebStudio.Designer.Services;
    using Sollador.DataSpider.WebStudio.Models.Project;
    using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
    using Sollador.DataSpider.WebStudio.Services;
    using Sollador.DataSpider.WebStudio.Views.Controls;

    using Infragistics.Controls.Interactions;
    using System.Windows.Markup;
    using System.ComponentModel;

    using Infragistics.Controls.Grids;
    using Sollador.DataSpider.Framework.Util;

    /// <summary>
    /// 팀개발 과거시점 프로젝트 복원 대화창 XAML 상호작용 로직
    /// </summary>
    public partial class TeamDevProjectRestoreDialog : XamDialogWindow
    {
        /// <summary>
        /// 복원 대화창 보기 모델
        /// </summary>
        private readonly TeamDevProjectRestoreDialogViewModel viewModel;

        /// <summary>
        /// "복원" 대화창 보기를 초기화합니다.
        /// </summary>
        /// <param name="viewModel">복원하기 위한 보기 모델</param>
        public TeamDevProjectRestoreDialog(TeamDevProjectRestoreDialogViewModel viewModel)
        {
            // DataContext is set before InitializeComponent, so the Model.VersionInfos binding
            // resolves against this view model as the XAML loads.
            DataContext = viewModel;
            this.viewModel = viewModel;
            // This replaces any CancelCommand the caller set, because closing needs this dialog
            // instance.
            this.viewModel.CancelCommand = new SimpleCommand
            {
                ExecuteAction = (param) => this.Close()
            };

            InitializeComponent();

            // XamGrid exists only after InitializeComponent. Row selection is Single, so only the
            // first new item is used.
            XamGrid.SelectedRowsCollectionChanged += (s, e) =>
            {
                if (e.NewSelectedItems.Count > 0)
                {
                    // The cast assumes every row's Data is a DisplayProjectVersionInfo. Any other
                    // type throws.
                    DisplayProjectVersionInfo selectedInfo = (DisplayProjectVersionInfo)e.NewSelectedItems[0].Data;
                    this.viewModel.SelectedVersion = selectedInfo.Version;
                    this.viewModel.Model.Comment = selectedInfo.Comment;
                    string[] labels = selectedInfo.VersionInfo.Labels;
                    // An empty label array becomes null, so Model.Labels is either null or
                    // non-empty.
                    if (labels == null || labels.Length == 0)
                    {
                        this.viewModel.Model.Labels = null;
                    }
                    else
                    {
                        this.viewModel.Model.Labels = labels;
                    }
                    // CompleteCommand must be assigned by the caller before any row is selected.
                    this.viewModel.CompleteCommand.IsEnabled = true;
                }
                else
                {
                    // With no selection, the version, comment and labels are all cleared and
                    // Complete is disabled.
                    this.viewModel.SelectedVersion = null;
                    this.viewModel.Model.Comment = null;
                    this.viewModel.Model.Labels = null;
                    this.viewModel.CompleteCommand.IsEnabled = false;
                }
            };
        }

        /// <summary>
        /// The caller assigns CompleteCommand after this dialog is built, so the OK button runs the
        /// command the view model holds when clicked, and only while a version is selected.
        /// </summary>
        private void OnCompleteButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.viewModel.CompleteCommand.CanExecute(null))
            {
                this.viewModel.CompleteCommand.Execute(null);
            }
        }
    }
}
