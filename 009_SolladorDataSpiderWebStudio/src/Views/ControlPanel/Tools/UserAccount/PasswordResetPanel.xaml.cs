/*
 * Runs the password change panel. It binds a PasswordResetViewModel as DataContext, recomputes
 * validity on every password box change, and starts the reset on button click. On success it drops
 * the view model and binds a fresh one with empty fields, then shows and blinks the completion
 * message. On failure it shows an error dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.UserAccount;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount
{
	public partial class PasswordResetPanel : UserControl
	{
		private PasswordResetViewModel viewModel;

		public PasswordResetPanel()
		{
			// Required to initialize variables
			InitializeComponent();

			InitDataContext();

			// The prompt is formatted with the logged-in user's name.
			this.Message.Text = string.Format(UserAccountStrings.PasswordResetMessage, Studio.StudioContext.LoginUser.Name);
		}

		private void InitDataContext()
		{
			this.viewModel = new PasswordResetViewModel();
			// The handler is attached to each new view model, including the ones created after a
			// successful reset.
			this.viewModel.PasswordResetCompleted += OnPasswordResetCompleted;

			this.DataContext = this.viewModel;
		}

		private void OnPasswordResetCompleted(object sender, PasswordResetCompletedEventArgs e)
		{
			if (e.IsSuccessful)
			{
				// DataContext is cleared first. The new model is bound on the dispatcher after
				// this handler returns, so the old bindings are detached before the fresh model
				// arrives.
				this.DataContext = null;

				this.Dispatcher.BeginInvoke(() =>
				{
					InitDataContext();

					this.ResetCompletedMessage.Visibility = Visibility.Visible;

					AnimationUtil.Blink(this.ResetCompletedMessage);
				});
			}
			else
			{
				new ErrorDialog(
					ErrorDialog.DefaultTitle,
					UserAccountStrings.PasswordResetErrorMessage,
					UserAccountStrings.PasswordResetErrorMessageDetail
				).ShowError();
			}
		}

		private void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			// Runs the panel's own validation, then recomputes IsValid from the raw PasswordBox
			// contents rather than from model properties.
			ValidationUtil.Validate(this);

			this.viewModel.Validate(
				this.CurrentPasswordBox.Password,
				this.NewPasswordBox.Password,
				this.NewPasswordConfirmBox.Password
			);
		}

		private void OnResetButtonClick(object sender, RoutedEventArgs e)
		{
			// The earlier success message is hidden, so any message shown afterwards belongs to
			// this attempt.
			this.ResetCompletedMessage.Visibility = Visibility.Collapsed;

			this.viewModel.ResetPassword();
		}
	}
}
