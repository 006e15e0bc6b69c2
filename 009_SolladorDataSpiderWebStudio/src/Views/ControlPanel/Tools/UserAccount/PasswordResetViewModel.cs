/*
 * Holds the state and validation for changing the login password. PasswordModel stores three
 * password fields. Each setter checks its Required attribute through ValidationUtil before
 * storing, and setting the confirmation also compares it with NewPassword, throwing
 * ValidationException on a mismatch. PasswordResetViewModel derives IsValid from the raw strings
 * it is given. ResetPassword sends CurrentPassword and NewPassword to IUserService and relays the
 * boolean result through PasswordResetCompleted. NewPassword must be set before
 * NewPasswordConfirm, because the confirm setter compares against the NewPassword value at that
 * moment.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.UserAccount;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.UserAccount
{
	public static class PasswordValidator
	{
		public static bool TryValidatePasswords(string password, string passwordConfirm)
		{
			// Plain string equality: two nulls count as equal, while null and an empty string do
			// not.
			return password == passwordConfirm;
		}

		public static void ValidatePasswords(string password, string passwordConfirm)
		{
			if (!TryValidatePasswords(password, passwordConfirm))
			{
				throw new ValidationException(UserAccountStrings.IncorrectPasswordExceptionMessage);
			}
		}
	}

	public class PasswordResetViewModel
	{
		private readonly PasswordModel model;

		/// <summary>
		/// The empty default handler lets ResetPassword raise the event without a null check.
		/// </summary>
		public event EventHandler<PasswordResetCompletedEventArgs> PasswordResetCompleted = (sender, e) => {  };

		public PasswordResetViewModel()
		{
			this.model = new PasswordModel();
		}

		public PasswordModel Model
		{
			get { return this.model; }
		}

		public void Validate(string currentPasswordValue, string newPasswordValue, string newPasswordConfirmValue)
		{
			// IsValid is true only when all three values are non-empty and the new value equals
			// the confirmation. For example ("x", "abc", "abc") gives true, ("x", "abc", "abd")
			// gives false, and ("", "abc", "abc") gives false. The current password is never
			// compared with the new one.
			if (!string.IsNullOrEmpty(currentPasswordValue) &&
				!string.IsNullOrEmpty(newPasswordValue) &&
				!string.IsNullOrEmpty(newPasswordConfirmValue) &&
				newPasswordValue == newPasswordConfirmValue
				)
			{
				this.model.IsValid = true;
			}
			else
			{
				this.model.IsValid = false;
			}
		}

		public void ResetPassword()
		{
			IUserService userService = Studio.StudioContext.GetService<IUserService>();
			// Sends the Model properties, not the strings given to Validate, and does not check
			// IsValid first.
			userService.ResetPassword(this.Model.CurrentPassword, this.Model.NewPassword, result =>
			{
				// The service's boolean result becomes IsSuccessful on the event arguments.
				this.PasswordResetCompleted(this, new PasswordResetCompletedEventArgs(result));
			});
		}
	}

	public class PasswordResetCompletedEventArgs : EventArgs
	{
		private readonly bool result;

		public PasswordResetCompletedEventArgs(bool result)
		{
			this.result = result;
		}

		public bool IsSuccessful
		{
			get { return this.result; }
		}
	}

	public class PasswordModel : INotifyPropertyChanged
	{
		public PasswordModel()
		{
		}

		public event PropertyChangedEventHandler PropertyChanged = (sender, e) => {  };

		private string currentPassword;
		private string newPassword;
		private string newPasswordConfirm;
		private bool isValid;

		[Display(Name = "CurrentPassword", ResourceType = typeof(UserAccountStrings))]
		[Required(ErrorMessageResourceType = typeof(UserAccountStrings), ErrorMessageResourceName = "CurrentPasswordRequiredErrorMessage")]
		public string CurrentPassword
		{
			get { return this.currentPassword; }
			set
			{
				// The check runs before the assignment, so the field changes only if the check
				// returns normally.
				ValidationUtil.ValidateProperty(this, value, "CurrentPassword");
				this.currentPassword = value;
				NotifyPropertyChanged("CurrentPassword");
			}
		}

		[Display(Name = "NewPassword", ResourceType = typeof(UserAccountStrings))]
		[Required(ErrorMessageResourceType = typeof(UserAccountStrings), ErrorMessageResourceName = "NewPasswordRequiredErrorMessage")]
		public string NewPassword
		{
			get { return this.newPassword; }
			set
			{
				ValidationUtil.ValidateProperty(this, value, "NewPassword");
				this.newPassword = value;
				NotifyPropertyChanged("NewPassword");
			}
		}

		[Display(Name = "NewPasswordConfirm", ResourceType = typeof(UserAccountStrings))]
		[Required(ErrorMessageResourceType = typeof(UserAccountStrings), ErrorMessageResourceName = "NewPasswordConfirmRequiredErrorMessage")]
		public string NewPasswordConfirm
		{
			get { return this.newPasswordConfirm; }
			set
			{
				ValidationUtil.ValidateProperty(this, value, "NewPasswordConfirm");
				this.newPasswordConfirm = value;
				NotifyPropertyChanged("NewPasswordConfirm");

				// Runs after the value is stored and announced, so a mismatching confirmation is
				// kept even though the exception propagates.
				PasswordValidator.ValidatePasswords(this.NewPassword, this.NewPasswordConfirm);
			}
		}

		public bool IsValid
		{
			get { return this.isValid; }
			set
			{
				// No validation here, and every set raises PropertyChanged, even when the value is
				// unchanged.
				this.isValid = value;
				NotifyPropertyChanged("IsValid");
			}
		}

		private void NotifyPropertyChanged(string propertyName)
		{
			this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
