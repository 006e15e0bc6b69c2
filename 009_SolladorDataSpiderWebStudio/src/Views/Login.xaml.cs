/*
 * Code-behind for the login screen. It creates a LoginViewModel as its data context, revalidates
 * the inputs whenever the user or password text changes, and starts a login from the button or the
 * Enter key. When the view model raises LoginExecuted, a successful result saves the chosen
 * language, switches the thread cultures and shows the studio. A failed result shows an error
 * dialog whose text comes from GetMessage.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Browser;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Views
{
    public partial class Login : UserControl
    {
        public Login(bool userLanguageOptionHidden)
        {
            this.InitializeComponent();
            
            this.ViewModel = new LoginViewModel(userLanguageOptionHidden);
            this.ViewModel.LoginExecuted += new EventHandler<LoginExecutedEventArgs>(this.OnLoginExecuted);
            
            this.DataContext = this.ViewModel;
            ControlUtil.AddDoubleClickPreventer(this.LoginButton);
        }

        private LoginViewModel ViewModel
        {
            get;
            set;
        }

        #region Events

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Validating once on load sets CanExecuteLogin from the initial, empty fields before
            // the user types anything.
            this.ViewModel.ValidationService.Validate();

            // The browser plug-in gets focus first, so that focusing the user box takes effect
            // without the user clicking into the page.
            HtmlPage.Plugin.Focus();
            this.UserTextBox.Focus();
        }

        private void OnUserTextChanged(object sender, TextChangedEventArgs e)
        {
            this.ViewModel.ValidationService.Validate();
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            this.ViewModel.ValidationService.Validate();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Enter counts only while the login button is enabled, so it follows the same rule as
            // a click.
            if (e.Key == Key.Enter && this.LoginButton.IsEnabled)
            {
                this.ViewModel.ExecuteLogin();
            }
        }

        private void OnLoginButtonClick(object sender, RoutedEventArgs e)
        {
            // There is no check here because ExecuteLogin itself returns early while a login is
            // already running.
            this.ViewModel.ExecuteLogin();
        }

        private void OnLoginExecuted(object sender, LoginExecutedEventArgs e)
        {
            if (e.Result.Status == LoginStatus.Success)
            {
                // SelectedIndex must be a valid index into Languages, or this line throws.
                UserLanguage selectedLanguage = this.ViewModel.LoginInfo.Languages[this.ViewModel.LoginInfo.SelectedIndex];

                try
                {
                    UserLanguageManager.Save(selectedLanguage);
                }
                finally
                {
                    // These lines sit in the finally block, so the culture switch and the move to
                    // the studio happen even if saving the language throws; that exception still
                    // propagates afterwards.
                    Thread.CurrentThread.CurrentCulture = selectedLanguage.Culture;
                    Thread.CurrentThread.CurrentUICulture = selectedLanguage.Culture;

                    // Assumes the application's root visual is a MainPanel; any other root makes
                    // this cast throw.
                    MainPanel mainPanel = (MainPanel)Application.Current.RootVisual;
                    mainPanel.ShowStudio(e.Context);
                }
            }
            else
            {
                // e.Result.Details becomes the dialog's detail text.
                ErrorDialog dialog = new ErrorDialog(ErrorDialog.DefaultTitle, GetMessage(e.Result), e.Result.Details);
                dialog.ShowError();
            }
        }
        #endregion

        /// <summary>
        /// Maps the server-side exception class name in the result to display text. A login failure
        /// gets the localised generic message, and a duplicate login gets a message built from the
        /// server text. Any other class shows the server's Messasge unchanged.
        /// </summary>
        public static string GetMessage(LoginResult result)
        {
            switch (result.ClassName)
            {
                case "com.sollador.ds.common.auth.LoginException":
                    return StudioStrings.LoginErrorMessage;
                case "com.sollador.ds.kernel.modules.relayserver.DuplicateLoginException":
                    return ExceptionUtil.GetDuplicateLoginErrorMessage(result.Messasge);
                default:
                    return result.Messasge;
            }
        }
    }
}
