/*
 * Shows a panel that runs a trigger's task on demand and opens a result dialog when execution
 * completes. SetTask stores the task in the view model, and a hyperlink click asks the view model
 * to execute it. The completion event then carries the result into an ExecutionResultDialog shown
 * over the main content panel.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Trigger;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Triggers
{
    public partial class ExecuteImmediatePanel : UserControl
    {
        private readonly ExecuteImmediateViewModel viewModel;

        public ExecuteImmediatePanel()
        {
            InitializeComponent();

            viewModel = new ExecuteImmediateViewModel(Studio.StudioContext);
            DataContext = viewModel;
            viewModel.ExecutionCompleted += OnExecutionCompleted;
        }

        public void SetTask(Task task)
        {
            viewModel.Task = task;
        }

        private void OnHyperlinkButtonClick(object sender, RoutedEventArgs e)
        {
            viewModel.ExecuteTask();
        }

        private void OnExecutionCompleted(object sender, ExecutionCompletedEventArgs e)
        {
            new ExecutionResultDialog(e.Result).Show(Studio.MainContentPanel);
        }
    }
}
