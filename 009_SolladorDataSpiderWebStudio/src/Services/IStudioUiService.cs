/*
 * Studio UI operations beyond IUiService: opening designers, showing dialogs, progress, alerts and
 * version info, locking the studio, and cancelling logout. Dialog results come back through
 * callbacks, not return values. Message, warning and error dialogs take an optional callback that
 * defaults to null, while confirm and text input dialogs require one.
 */
using System;
using System.Windows.Controls;

using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Views;
using Sollador.DataSpider.WebStudio.Views.ControlPanel;
using Sollador.DataSpider.WebStudio.Views.Controls;


namespace Sollador.DataSpider.WebStudio.Services
{
    public interface IStudioUiService : IUiService
    {
        void CancelLogout();

        #region Open / Close
        void OpenDesigner(string repositoryPath);
        /// <summary>
        /// The callback overload receives the opened designer as a UserControl.
        /// </summary>
        void OpenDesigner(string repositoryPath, Action<UserControl> callback);
        #endregion

        #region Dialog
        #region Message Dialog

        void ShowMessageDialog(string title, string message, Action callback= null);
        void ShowMessageDialog(string title, string message, string detail, Action callback= null);
        /// <summary>
        /// linkText labels a hyperlink and hyperLinkClick runs on click, separately from callback.
        /// </summary>
        void ShowMessageDialog(string title, string message, string detail, string linkText, Action hyperLinkClick, Action callback= null);        

        void ShowWarningDialog(string title, string message, Action callback = null);
        void ShowWarningDialog(string title, string message, string detail, Action callback = null);

        /// <summary>
        /// Error dialog overloads accept an Exception, a plain message, or a title with a message,
        /// detail or Exception.
        /// </summary>
        void ShowErrorDialog(Exception e, Action callback = null);
        void ShowErrorDialog(string message, Action callback = null);
        void ShowErrorDialog(string title, string message, Action callback = null);
        void ShowErrorDialog(string title, string message, string detail, Action callback = null);
        void ShowErrorDialog(string title, string message, Exception e, Action callback = null);

        #endregion

        #region Confirm Dialog

        void ShowConfirmDialog(string title, string message, Action<ConfirmDialogResult> callback);
        void ShowConfirmDialog(string title, string summary, string message, Action<ConfirmDialogResult> callback);
        void ShowConfirmDialog(string title, string summary, string message, ConfirmDialogType type, Action<ConfirmDialogResult> callback);
        /// <summary>
        /// The longest overload adds a hide-next-time option with its own message text.
        /// </summary>
        void ShowConfirmDialog(string title, string summary, string message, ConfirmDialogType type, bool showHideNextTimeOption, string hideNextTimeOptionMessage, Action<ConfirmDialogResult> callback);

        #endregion

        #region TextInput Dialog

        /// <summary>
        /// varidateAction, when given, gets a TextValidateInfo; the callback gets the dialog result
        /// and a string.
        /// </summary>
        void ShowTextInputDialog(string title, string message, 
            Action<TextInputDialogResult, string> callback,
            Action<TextValidateInfo> varidateAction = null);

        void ShowTextInputDialog(string title, string message, string defaultText,
            Action<TextInputDialogResult, string> callback,
            Action<TextValidateInfo> varidateAction = null);

        #endregion
        #endregion

        #region Progress Dialog
        /// <summary>
        /// Progress state is passed as a ProgressStatusInfo object, with no callback.
        /// </summary>
        void ShowProgressDialog(ProgressStatusInfo progressStatusInfo);
        #endregion

        #region Popup
        void ShowAlert(string message, Exception e);
        void ShowAlert(string message, string detail);
        #endregion

        #region Copyright Information
        void ShowVersionInfo();
        #endregion

        void LockStudio();
        void UnlockStudio();
    }
}
