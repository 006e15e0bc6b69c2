/*
 * Lets the user edit general FTP server settings through a GeneralConfigViewModel read from the
 * control's DataContext. Once the control has loaded, it subscribes to the view model's
 * ChangeSaved event and asks the view model to load the current configuration. Every text edit,
 * check box click and radio button check asks the view model to validate again. Clicking apply
 * hides the previous save-completed message, and a later ChangeSaved event shows that message and
 * blinks it.
 */
using System.Windows;
using System.Windows.Controls;

using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.FTPServer;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.FTPServer {
	public partial class GeneralConfigPanel : UserControl {
		public GeneralConfigPanel() {
			InitializeComponent();

			// Initialize the start option label with the product abbreviation.
			StartOptionCheckBox.Content = string.Format(FTPServerStrings.StartOption, ProductInfo.Abbreviation);

			// The ViewModel property reads the DataContext each time it is used, so calls to the
			// view model wait until Loaded and are not made here in the constructor.
			Loaded += OnLoaded;
		}

		public GeneralConfigViewModel ViewModel {
			get {
				// A new cast of the current DataContext runs on every access, so the handlers
				// always reach whichever view model is bound at that moment.
				return ControlUtil.CastDataContext<GeneralConfigViewModel>(this);
			}
		}


		private void OnApplyButtonClick(object sender, RoutedEventArgs e) {
			// Hide message
			SaveCompletedMessage.Visibility = Visibility.Collapsed;
		}

		private void OnLoaded(object sender, RoutedEventArgs e) {
			// Register event handler
			ViewModel.ChangeSaved += OnChangeSaved;

			// Load server config data
			ViewModel.LoadConfig();
		}

		private void OnChangeSaved(object sender, System.EventArgs e) {
			// Show message
			SaveCompletedMessage.Visibility = Visibility.Visible;
			AnimationUtil.Blink(SaveCompletedMessage);
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e) {
			ViewModel.Validate();
		}

		private void OnCheckBoxClick(object sender, RoutedEventArgs e) {
			ViewModel.Validate();
		}

		private void OnRadioButtonChecked(object sender, RoutedEventArgs e) {
			ViewModel.Validate();
		}
	}
}
