/*
 * Gets thread information through its own ThreadInfoViewModel and shows the result in a 500 by 450
 * information dialog.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.TaskManager;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager
{
	public partial class ThreadInfoPanel : UserControl
	{
		public ThreadInfoPanel()
		{
			InitializeComponent();
			this.DataContext = new ThreadInfoViewModel( Studio.StudioContext );
		}

		public ThreadInfoViewModel ViewModel
		{
			get { return ControlUtil.CastDataContext<ThreadInfoViewModel>( this ); }
		}

		private void OnShowThreadInfoButtonClick(object sender, RoutedEventArgs e)
		{
			// The dialog is created inside the callback, so it appears only when GetThreadInfo
			// delivers the text. It is placed in the task manager's LayoutRoot, found under the
			// application panel.
			this.ViewModel.GetThreadInfo( info =>
			{
				InformationDialog dialog = new InformationDialog(
					TaskManagerStrings.ThreadInformationDialogHeader, info
				)
				{
					Width = 500d, Height = 450d
				};
				dialog.Show( ControlUtil.FindChild<TaskManagerMainPanel>( MainPanel.ApplicationPanel ).LayoutRoot );
			} );
		}
	}
}
