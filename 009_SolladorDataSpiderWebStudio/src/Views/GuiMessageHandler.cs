/*
 * Shows messages, warnings, errors and alerts to the user, each method running its work on the
 * main UI thread through ThreadUtil.InvokeInMainThread so that callers on any thread can use it.
 * Message, Warning and most Error overloads build a dialog and show it over
 * Studio.MainContentPanel. Alert adds an entry to the studio's alert bar and opens no dialog.
 */
using System;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views
{
    public class GuiMessageHandler : MessageHandler
    {
        public void Message(string title, string message)
        {
            // The dialog is created inside the delegate rather than before it, so the control is
            // built on the UI thread.
            ThreadUtil.InvokeInMainThread(delegate
                                              {
                                                  MessageDialog dialog = new MessageDialog(title, message);
                                                  dialog.Show(Studio.MainContentPanel);
                                              });
        }

        public void Message(string title, string message, string detail) 
        {
            ThreadUtil.InvokeInMainThread(delegate
                                              {
                                                  MessageDialog dialog = new MessageDialog(title, message, detail);
                                                  dialog.Show(Studio.MainContentPanel);
                                              });
        }

        /// <summary>
        /// The link text and click action go to the dialog unchanged; what clicking the link does
        /// is whatever action the caller passes.
        /// </summary>
        public void Message(string title, string message, string detail, string linkText, Action hyperLinkClick)
        {
            ThreadUtil.InvokeInMainThread(delegate
                                              {
                                                  MessageDialog dialog = new MessageDialog(title, message, detail, linkText, hyperLinkClick);
                                                  dialog.Show(Studio.MainContentPanel);
                                              });
        }

        public void Warning(string title, string message)
        {
            ThreadUtil.InvokeInMainThread(delegate
                                              {
                                                  WarningDialog dialog = new WarningDialog(title, message);
                                                  dialog.Show(Studio.MainContentPanel);
                                              });
        }

        public void Warning(string title, string message, string detail)
        {
            ThreadUtil.InvokeInMainThread(delegate
                                              {
                                                  WarningDialog dialog = new WarningDialog(title, message, detail);
                                                  dialog.Show(Studio.MainContentPanel);
                                              });
        }

        /// <summary>
        /// Unlike the other Error overloads, this one calls ShowError with no panel argument.
        /// </summary>
        public void Error(Exception e)
        {
            ThreadUtil.InvokeInMainThread(delegate
                                              {
                                                  ErrorDialog dialog = new ErrorDialog(e);
                                                  dialog.ShowError();
                                              });
        }

        public void Error(string message)
        {
            ThreadUtil.InvokeInMainThread(delegate
                                              {
                                                  // Uses ErrorDialog.DefaultTitle because this
                                                  // overload takes no title.
                                                  ErrorDialog dialog = new ErrorDialog(ErrorDialog.DefaultTitle, message);
                                                  dialog.ShowError(Studio.MainContentPanel);
                                              });
        }

        public void Error(string title, string message)
        {
            ThreadUtil.InvokeInMainThread(delegate
                                              {
                                                  ErrorDialog dialog = new ErrorDialog(title, message);
                                                  dialog.ShowError(Studio.MainContentPanel);
                                              });
        }

        public void Error(string title, string message, string detail)
        {
            ThreadUtil.InvokeInMainThread(delegate
                                              {
                                                  ErrorDialog dialog = new ErrorDialog(title, message, detail);
                                                  dialog.ShowError(Studio.MainContentPanel);
                                              });
        }

        /// <summary>
        /// Passes the exception's ToString text, which includes type, message and stack trace, as
        /// the alert detail. A null exception throws here on the calling thread, before anything
        /// reaches the main thread.
        /// </summary>
        public void Alert(string message, Exception e)
        {
            Alert(message, e.ToString());
        }

        public void Alert(string message, string detail)
        {
            // Alerts go to the alert bar of Studio.Instance, not to a modal dialog.
            ThreadUtil.InvokeInMainThread(() => Studio.Instance.AlertBar.Add(message, detail));
        }
    }
}
