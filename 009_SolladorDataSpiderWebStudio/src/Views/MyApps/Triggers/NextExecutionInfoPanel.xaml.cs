/*
 * Code-behind that creates a NextExecutionInfoViewModel from the shared studio context, sets it as
 * the data context, and passes Initialize and ShowInformation calls straight through to it.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Trigger;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Triggers
{
	public partial class NextExecutionInfoPanel : UserControl
	{
		private readonly NextExecutionInfoViewModel viewModel;

		public NextExecutionInfoPanel()
		{
			InitializeComponent();
			viewModel = new NextExecutionInfoViewModel(Studio.StudioContext);
			this.DataContext = viewModel;
		}

		public void Initialize()
		{
			viewModel.Initialize();
		}

		public void ShowInformation(Task task)
		{
			viewModel.ShowInformation(task);
		}
	}
}
