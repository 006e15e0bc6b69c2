/*
 * Wizard page where the user picks a logger type. It binds to its view model, initialises it on
 * construction and leaves the button state to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Logging;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Logger
{
	/// <summary>
	/// ロガーダイアログのロガー種別選択ページ
	/// </summary>
	public partial class LoggerTypeSelectionPage
	{
		private readonly LoggerTypeSelectionViewModel viewModel;


		public LoggerTypeSelectionPage (LoggerTypeSelectionViewModel viewModel)
		{
			InitializeComponent();
			this.viewModel = viewModel;
			DataContext = viewModel;
			viewModel.Init();
		}

		/// <summary>
		/// ボタンを初期化
		/// </summary>
		public override void InitButtons ()
		{
			viewModel.SetButtonState();
		}

		private void OnLoggerTypeRadioButtonChecked (object sender, RoutedEventArgs e)
		{
			RadioButton button = (RadioButton)sender;
			// Each radio button's DataContext is a LoggerType. It is copied into Selection.Type,
			// which the create wizard reads on Next.
			viewModel.Selection.Type = (LoggerType)button.DataContext;
		}
	}
}
