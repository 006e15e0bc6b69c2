/*
 * Gives on-screen feedback for start, restart and stop requests on the FTP server, using an
 * OtherConfigViewModel read from the DataContext. Each button click first collapses all three
 * status messages, then shows and blinks the matching "requested" text. When the view model raises
 * the matching completed event, the same text block is reused: its text is replaced with the
 * "completed" string and it blinks again. The panel subscribes to the three completion events only
 * on Loaded, so completions raised before that are never shown.
 */
using System.Windows;
using System.Windows.Controls;

using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.FTPServer;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.FTPServer {
	public partial class OtherConfigPanel : UserControl {
		public OtherConfigPanel() {
			InitializeComponent();
			Loaded += OnLoaded;
		}

		public OtherConfigViewModel ViewModel {
			get {
				return ControlUtil.CastDataContext<OtherConfigViewModel>(this);
			}
		}


		/// <summary>
		/// The handlers attach to whichever view model is bound when the control loads, because the
		/// ViewModel property casts the DataContext at that moment.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e) {
			// Register events
			ViewModel.StartServerCompleted += OnStartServerCompleted;
			ViewModel.RestartServerCompleted += OnRestartServerCompleted;
			ViewModel.StopServerCompleted += OnStopServerCompleted;
		}

		/// <summary>
		/// Collapsing first leaves at most one message visible after a click; for example, a stale
		/// stop message disappears when start is clicked.
		/// </summary>
		private void OnStartButtonClick(object sender, RoutedEventArgs e) {
			// Hide all messages
			CollapseAllMessage();

			// Show a message
			StartCompletedMessage.Text = FTPServerStrings.StartRequestedMessage;
			StartCompletedMessage.Visibility = Visibility.Visible;

			// Animation
			AnimationUtil.Blink(StartCompletedMessage);
		}

		/// <summary>
		/// Completion handlers do not collapse the other messages, so a completion for one
		/// operation can appear alongside a message that is still visible from another.
		/// </summary>
		private void OnStartServerCompleted(object sender, System.EventArgs e) {
			// Show a message
			StartCompletedMessage.Text = FTPServerStrings.StartCompletedMessage;
			StartCompletedMessage.Visibility = Visibility.Visible;

			// Animation
			AnimationUtil.Blink(StartCompletedMessage);
		}

		private void OnRestartButtonClick(object sender, RoutedEventArgs e) {
			// Hide all messages
			CollapseAllMessage();

			// Show a message
			RestartCompletedMessage.Text = FTPServerStrings.RestartRequestedMessage;
			RestartCompletedMessage.Visibility = Visibility.Visible;

			// Animation
			AnimationUtil.Blink(RestartCompletedMessage);
		}

		private void OnRestartServerCompleted(object sender, System.EventArgs e) {
			// Show a message
			RestartCompletedMessage.Text = FTPServerStrings.RestartCompletedMessage;
			RestartCompletedMessage.Visibility = Visibility.Visible;

			// Animation
			AnimationUtil.Blink(RestartCompletedMessage);
		}

		private void OnStopButtonClick(object sender, RoutedEventArgs e) {
			// Hide all messages
			CollapseAllMessage();

			// Show a message
			StopCompletedMessage.Text = FTPServerStrings.StopRequestedMessage;
			StopCompletedMessage.Visibility = Visibility.Visible;

			// Animation
			AnimationUtil.Blink(StopCompletedMessage);
		}

		private void OnStopServerCompleted(object sender, System.EventArgs e) {
			// Show a message
			StopCompletedMessage.Text = FTPServerStrings.StopCompletedMessage;
			StopCompletedMessage.Visibility = Visibility.Visible;

			// Animation
			AnimationUtil.Blink(StopCompletedMessage);
		}

		/// <summary>
		/// Collapsed removes the text blocks from layout rather than just hiding them, so
		/// surrounding content can shift when one of them reappears.
		/// </summary>
		private void CollapseAllMessage() {
			StartCompletedMessage.Visibility = Visibility.Collapsed;
			RestartCompletedMessage.Visibility = Visibility.Collapsed;
			StopCompletedMessage.Visibility = Visibility.Collapsed;
		}
	}
}
