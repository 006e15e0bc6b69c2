/*
 * View model behind the login screen. It owns the LoginInfo and ValidationService, turns
 * validation results into CanExecuteLogin, and runs LoginSequence when asked to log in. IsEnabled
 * blocks a second login while one is in flight and is restored when the sequence calls back;
 * LoginExecuted then carries the result and studio context to the view. The constructor flag fixes
 * the language combo's visibility.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views
{
    public class LoginViewModel : INotifyPropertyChanged
    {
        private readonly LoginInfo loginInfo;
        private readonly ValidationService validationService;
        private readonly Visibility userLanguageComboVisibility;

        /// <summary>
        /// Mirrors the validation state; false until the first validation run.
        /// </summary>
        private bool canExecuteLogin;
        /// <summary>
        /// Starts true and stays false for the duration of a login.
        /// </summary>
        private bool isEnabled = true;

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public event EventHandler<LoginExecutedEventArgs> LoginExecuted = delegate { };

        public LoginViewModel(bool userLanguageOptionHidden)
        {
            this.loginInfo = new LoginInfo();
            this.validationService = new ValidationService();
            // Every validation run updates CanExecuteLogin through OnValidationExecuted.
            this.validationService.ValidationExecuted += new EventHandler(this.OnValidationExecuted);

            if (userLanguageOptionHidden)
            {
                userLanguageComboVisibility = Visibility.Collapsed;
            }
            else
            {
                userLanguageComboVisibility = Visibility.Visible;
            }
        }

        public void ExecuteLogin()
        {
            // Guards against re-entry: if a click and Enter arrive in quick succession, both reach
            // here but only the first starts a sequence.
            if (!this.IsEnabled)
            {
                return;
            }
            this.IsEnabled = false;

            LoginSequence sequence = new LoginSequence(this.loginInfo);
            sequence.Execute(
                delegate(LoginResult result, StudioContext studioContext)
                {
                    // Re-enabled on every outcome, success or failure, before the event is raised,
                    // so the view sees the enabled state.
                    this.IsEnabled = true;
                    if (this.LoginExecuted != null)
                    {
                        this.LoginExecuted(this, new LoginExecutedEventArgs(result, studioContext));
                    }
                });
        }

        public LoginInfo LoginInfo
        {
            get
            {
                return this.loginInfo;
            }
        }

        public ValidationService ValidationService
        {
            get
            {
                return this.validationService;
            }
        }

        public string LogoImageUri
        {
            get
            {
                return "/images/studio/Component_logo.png";
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                this.isEnabled = value;
                this.NotifyPropertyChanged("IsEnabled");
            }
        }

        public bool CanExecuteLogin
        {
            get
            {
                return this.canExecuteLogin;
            }
            set
            {
                this.canExecuteLogin = value;
                this.NotifyPropertyChanged("CanExecuteLogin");
            }
        }

        public Visibility UserLanguageComboVisibility
        {
            get
            {
                return this.userLanguageComboVisibility;
            }
        }

        private void OnValidationExecuted(object sender, EventArgs e)
        {
            // HasErrors being true gives false, so login stays blocked while any field fails
            // validation.
            this.CanExecuteLogin = !this.validationService.HasErrors;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
