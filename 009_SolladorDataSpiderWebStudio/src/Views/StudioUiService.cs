/*
 * Implements IStudioUiService for a Studio window. Logout cancel, designer opening, alerts,
 * version info and locking pass straight to the Studio instance. Every dialog method builds its
 * dialog inside ThreadUtil.InvokeInMainThread and shows it, mostly over Studio.MainContentPanel.
 * Message, warning and error dialogs report closing through AddCloseListenerForCallback, which
 * runs a plain callback when the window turns hidden. Confirm and text-input dialogs hand their
 * Closed event results to the callback instead. Progress reporting keeps one dialog in a field and
 * queues further statuses on it while it stays open.
 */
using System;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Infragistics.Controls.Interactions;
namespace Sollador.DataSpider.WebStudio.Views
{
    public class StudioUiService : IStudioUiService
    {
        /// <summary>
        /// The Studio that all non-dialog calls delegate to; the dialogs use the static
        /// Studio.MainContentPanel instead.
        /// </summary>
        private readonly Studio studio;

        /// <summary>
        /// Null until the first progress call. The dialog is reused while its status is not Closed
        /// and replaced afterwards.
        /// </summary>
        private ProgressDialog progressDialog;

        public StudioUiService(Studio studio)
        {
            this.studio = studio;
        }

        public void CancelLogout()
        {
            studio.CancelLogout();
        }

        public void OpenDesigner(string repositoryPath)
        {
            studio.OpenDesigner(repositoryPath);
        }

        /// <summary>
        /// The UserControl callback is passed on to Studio unchanged.
        /// </summary>
        public void OpenDesigner(string repositoryPath, Action<UserControl> callback)
        {
            studio.OpenDesigner(repositoryPath, callback);
        }

        /// <summary>
        /// callback may be null; AddCloseListenerForCallback then does nothing on close.
        /// </summary>
        public void ShowMessageDialog(string title, string message, Action callback = null)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                MessageDialog dialog = new MessageDialog(title, message);
                AddCloseListenerForCallback(dialog, callback);
                dialog.Show(Studio.MainContentPanel);
            });
        }

        public void ShowMessageDialog(string title, string message, string detail, Action callback = null)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                MessageDialog dialog = new MessageDialog(title, message, detail);
                AddCloseListenerForCallback(dialog, callback);
                dialog.Show(Studio.MainContentPanel);
            });
        }

        /// <summary>
        /// linkText and hyperLinkClick go to the dialog, while callback still runs only when the
        /// dialog is hidden.
        /// </summary>
        public void ShowMessageDialog(string title, string message, string detail, string linkText, Action hyperLinkClick, Action callback = null)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                MessageDialog dialog = new MessageDialog(title, message, detail, linkText, hyperLinkClick);
                AddCloseListenerForCallback(dialog, callback);
                dialog.Show(Studio.MainContentPanel);
            });
        }

        /// <summary>
        /// callback has no default here, yet the close listener still tolerates null.
        /// </summary>
        public void ShowWarningDialog(string header, string message, Action callback)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                WarningDialog dialog = new WarningDialog(header, message);
                AddCloseListenerForCallback(dialog, callback);
                dialog.Show(Studio.MainContentPanel);
            });
        }

        public void ShowWarningDialog(string header, string message, string detail, Action callback)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                WarningDialog dialog = new WarningDialog(header, message, detail);
                AddCloseListenerForCallback(dialog, callback);
                dialog.Show(Studio.MainContentPanel);
            });
        }
        public void ShowErrorDialog(Exception e, Action callback = null)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                ErrorDialog dialog = new ErrorDialog(e);
                AddCloseListenerForCallback(dialog, callback);
                // Unlike the other overloads, ShowError gets no owner panel here.
                dialog.ShowError();
            });
        }

        public void ShowErrorDialog(string message, Action callback = null)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                // ErrorDialog.DefaultTitle fills the title when only a message is given.
                ErrorDialog dialog = new ErrorDialog(ErrorDialog.DefaultTitle, message);
                AddCloseListenerForCallback(dialog, callback);
                dialog.ShowError(Studio.MainContentPanel);
            });
        }

        public void ShowErrorDialog(string title, string message, Action callback = null)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                ErrorDialog dialog = new ErrorDialog(title, message);
                AddCloseListenerForCallback(dialog, callback);
                dialog.ShowError(Studio.MainContentPanel);
            });
        }

        public void ShowErrorDialog(string header, string message, string detail, Action callback = null)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                ErrorDialog dialog = new ErrorDialog(header, message, detail);
                AddCloseListenerForCallback(dialog, callback);
                dialog.ShowError(Studio.MainContentPanel);
            });
        }

        /// <summary>
        /// Combines a title and message with the exception in one ErrorDialog.
        /// </summary>
        public void ShowErrorDialog(string title, string message, Exception e, Action callback = null)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                ErrorDialog dialog = new ErrorDialog(title, message, e);
                AddCloseListenerForCallback(dialog, callback);
                dialog.ShowError(Studio.MainContentPanel);
            });
        }

        public void ShowConfirmDialog(string title, string message, Action<ConfirmDialogResult> callback)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                // Passes null as the summary. The Closed event argument itself is handed to
                // callback as the ConfirmDialogResult.
                ConfirmDialog dialog = new ConfirmDialog(title, null, message);
                dialog.Closed += (sender, args) =>
                {
                    // A null callback lets the dialog close with its result unread.
                    if (callback != null)
                    {
                        callback(args);
                    }
                };
                dialog.Show(Studio.MainContentPanel);
            });
        }

        public void ShowConfirmDialog(string title, string summary, string message, Action<ConfirmDialogResult> callback)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                ConfirmDialog dialog = new ConfirmDialog(title, summary, message);
                dialog.Closed += (sender, args) =>
                {
                    if (callback != null)
                    {
                        callback(args);
                    }
                };
                dialog.Show(Studio.MainContentPanel);
            });
        }

        public void ShowConfirmDialog(string title, string summary, string message, ConfirmDialogType type,
                                              Action<ConfirmDialogResult> callback)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                ConfirmDialog dialog = new ConfirmDialog(title, summary, message, type);
                dialog.Closed += (sender, args) =>
                {
                    if (callback != null)
                    {
                        callback(args);
                    }
                };
                dialog.Show(Studio.MainContentPanel);
            });
        }

        public void ShowConfirmDialog(string title, string summary, string message, ConfirmDialogType type,
                                              bool showHideNextTimeOption, string hideNextTimeOptionMessage,
                                              Action<ConfirmDialogResult> callback)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                // Also passes whether to offer the hide-next-time option, and that option's
                // wording.
                ConfirmDialog dialog = new ConfirmDialog(title, summary, message, type,
                                                         showHideNextTimeOption, hideNextTimeOptionMessage);
                dialog.Closed += (sender, args) =>
                {
                    if (callback != null)
                    {
                        callback(args);
                    }
                };
                dialog.Show(Studio.MainContentPanel);
            });
        }

        public void ShowTextInputDialog(string title, string message, Action<TextInputDialogResult, string> callback,
            Action<TextValidateInfo> varidateAction = null)
        {
            // Delegates with an empty default text.
            ShowTextInputDialog(title, message, "", callback, varidateAction);
        }

        public void ShowTextInputDialog(string title, string message, string defaultText,
                                        Action<TextInputDialogResult, string> callback,
                                        Action<TextValidateInfo> varidateAction = null)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                // varidateAction is passed to the dialog unchanged and may be null.
                TextInputDialog dialog = new TextInputDialog(title, message, varidateAction);
                // Set before Show so the text field opens prefilled.
                dialog.Text = defaultText;
                dialog.Closed += (sender, args) =>
                {
                    if (callback != null)
                    {
                        // callback receives the dialog's result and the final text from the Closed
                        // arguments.
                        callback(args.Result, args.Text);
                    }
                };

                dialog.Show(Studio.MainContentPanel);
            });
        }

        public void ShowProgressDialog(ProgressStatusInfo statusInfo)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                // An open dialog (any status but Closed) gets the new status queued. For example,
                // a second call while the first dialog is showing adds to that dialog instead of
                // opening another.
                if (progressDialog != null && progressDialog.DialogStatus != ProgressDialogStatus.Closed)
                {
                    progressDialog.AddQueue(statusInfo);
                }
                else
                {
                    progressDialog = new ProgressDialog();
                    // The handler captures this call's statusInfo, so a cancel marks only that
                    // object Cancelled. Statuses queued later on this dialog are not marked by
                    // this handler.
                    progressDialog.Cancelled += (s, e) =>
                    {
                        statusInfo.ProgressDialogStatus = ProgressDialogStatus.Cancelled;
                    };
                    progressDialog.AddQueue(statusInfo);
                    progressDialog.Show(Studio.MainContentPanel);
                }
            });
        }

        /// <summary>
        /// Alerts, version info and locking go to Studio directly, without the main-thread dispatch
        /// that the dialog methods use.
        /// </summary>
        public void ShowAlert(string message, Exception e)
        {
            studio.ShowAlert(message, e);
        }

        public void ShowAlert(string message, string detail)
        {
            studio.ShowAlert(message, detail);
        }

        public void ShowVersionInfo()
        {
            studio.ShowVersionInfo();
        }

        public void LockStudio()
        {
            studio.LockStudio();
        }

        public void UnlockStudio()
        {
            studio.UnlockStudio();
        }

        /// <summary>
        /// Closing is observed as the window state turning Hidden, and the callback runs on each
        /// such change. A null callback makes the handler a no-op.
        /// </summary>
        private void AddCloseListenerForCallback(XamDialogWindow dialog, Action callback)
        {
            dialog.WindowStateChanged += (sender, args) => {
                if (args.NewWindowState == WindowState.Hidden && callback != null) {
                    callback();
                }
            };
        }
    }
}
