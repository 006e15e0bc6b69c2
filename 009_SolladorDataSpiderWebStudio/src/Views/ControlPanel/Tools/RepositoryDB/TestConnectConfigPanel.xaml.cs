/*
 * Settings panel bound to a TestConnectConfigViewModel built from the studio context. The header
 * and description are formatted with the product abbreviation, and text changes re-run validation.
 * Apply hides the confirmation and calls Update, and the view model's UpdateCompleted event shows
 * the confirmation again and blinks it.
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
	public partial class TestConnectConfigPanel : UserControl
	{
		#region Member

		/// <summary>
		/// Kept in a field so the handlers can reach the view model without casting DataContext.
		/// </summary>
		private readonly TestConnectConfigViewModel viewModel;

		#endregion

		#region Constructor

		public TestConnectConfigPanel()
		{
			InitializeComponent();
			Header.Text = string.Format(RepositoryDBStrings.TestConnectConfigHeader, ProductInfo.Abbreviation);
			Description.Text = string.Format(RepositoryDBStrings.TestConnectConfigDescription, ProductInfo.Abbreviation);

			viewModel = new TestConnectConfigViewModel(Studio.StudioContext);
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
			// Collapsing the message before Update lets a repeated apply produce a fresh blink
			// instead of leaving the old message showing.
			UpdateCompletedMessage.Visibility = Visibility.Collapsed;
			viewModel.Update();
		}
		#endregion
	}
}
