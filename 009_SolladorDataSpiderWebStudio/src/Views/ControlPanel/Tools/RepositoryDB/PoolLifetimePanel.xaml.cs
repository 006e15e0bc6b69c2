/*
 * Settings panel bound to a PoolLifetimeViewModel from the studio context. Text edits trigger
 * validation, Apply calls Update, and the view model's UpdateCompleted event reveals the
 * confirmation message and blinks it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
	public partial class PoolLifetimePanel : UserControl
	{
		#region Member

		private readonly PoolLifetimeViewModel viewModel;

		#endregion

		#region Constructor

		public PoolLifetimePanel()
		{
			InitializeComponent();

			viewModel = new PoolLifetimeViewModel(Studio.StudioContext);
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
			// Hiding the message first keeps a confirmation from an earlier apply from staying
			// visible while this update runs.
			UpdateCompletedMessage.Visibility = Visibility.Collapsed;
			viewModel.Update();
		}
		#endregion
	}
}
