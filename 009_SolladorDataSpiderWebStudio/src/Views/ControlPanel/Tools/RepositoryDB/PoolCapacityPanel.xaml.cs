/*
 * Settings panel bound to a PoolCapacityViewModel built from the studio context. Every text change
 * re-runs the view model's validation, and Apply calls Update. The completion message is hidden
 * before each update and is shown with a blink when the view model raises UpdateCompleted, so each
 * successful apply blinks afresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.RepositoryDB;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
	public partial class PoolCapacityPanel : UserControl
	{
		#region Member

		private readonly PoolCapacityViewModel viewModel;

		#endregion

		#region Constructor

		public PoolCapacityPanel()
		{
			InitializeComponent();
			// The description resource is a format string whose placeholder is filled with the
			// product abbreviation.
			Description.Text = string.Format(RepositoryDBStrings.ConnectionCapacityDescription, ProductInfo.Abbreviation);

			viewModel = new PoolCapacityViewModel(Studio.StudioContext);
			viewModel.UpdateCompleted += OnUpdateCompleted;
			DataContext = viewModel;
		}

		#endregion

		#region EventHandler

		private void OnUpdateCompleted(object sender, EventArgs e)
		{
			UpdateCompletedMessage.Visibility = Visibility.Visible;
			AnimationUtil.Blink(UpdateCompletedMessage);
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			viewModel.ValidationService.Validate();
		}

		private void OnApplyButtonClick(object sender, RoutedEventArgs e)
		{
			UpdateCompletedMessage.Visibility = Visibility.Collapsed;
			viewModel.Update();
		}
		#endregion
	}
}
