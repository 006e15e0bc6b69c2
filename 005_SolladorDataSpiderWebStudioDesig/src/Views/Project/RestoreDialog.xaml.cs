using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Interactions;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    /// <summary>
    /// Provide interaction logic to the "restore" dialog view
    /// </summary>
    public partial class RestoreDialog : XamDialogWindow
    {
        /// <summary>
        /// 복원 대화창 보기 모델
        /// </summary>
        private readonly RestoreDialogViewModel viewModel;

        /// <summary>
        /// "복원" 대화창 보기를 초기화합니다.
        /// </summary>
        /// <param name="viewModel">복원하기 위한 보기 모델</param>
        public RestoreDialog(RestoreDialogViewModel viewModel)
        {
            // DataContext is set before InitializeComponent, so the Model.VersionInfos binding
            // resolves while the XAML loads.
            DataContext = viewModel;
            this.viewModel = viewModel;

            // This replaces any CancelCommand the caller set, because closing needs this dialog
            // instance.
            this.viewModel.CancelCommand = new SimpleCommand
            {
                ExecuteAction = (param) => this.Close()
            };

            InitializeComponent();

            // The grid field is available only after InitializeComponent.
            XamGrid.SelectedRowsCollectionChanged += new EventHandler<SelectionCollectionChangedEventArgs<SelectedRowsCollection>>(OnXamGridSelectedRowsCollectionChanged);
        }

        void OnXamGridSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            // A row whose Data is not a DisplayVersionInfo is handled like no selection: the
            // version is cleared and Complete is disabled.
            if (e.NewSelectedItems.Count > 0 && e.NewSelectedItems[0].Data is DisplayVersionInfo)
            {
                DisplayVersionInfo selectedInfo = (DisplayVersionInfo)e.NewSelectedItems[0].Data;
                viewModel.SelectedVersion = selectedInfo.Version;
                // The caller must assign CompleteCommand before any row can be selected.
                viewModel.CompleteCommand.IsEnabled = true;
            }
            else
            {
                viewModel.SelectedVersion = null;
                viewModel.CompleteCommand.IsEnabled = false;
            }
        }

        /// <summary>
        /// The caller assigns CompleteCommand after this dialog is built, so the OK button runs the
        /// command the view model holds when clicked, and only while a version is selected.
        /// </summary>
        void OnCompleteButtonClick(object sender, RoutedEventArgs e)
        {
            if (viewModel.CompleteCommand.CanExecute(null))
            {
                viewModel.CompleteCommand.Execute(null);
            }
        }
    }
}
