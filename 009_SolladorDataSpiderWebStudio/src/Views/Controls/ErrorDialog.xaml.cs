using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    /// <summary>
    /// Standard error dialog that provides default behaviour for
    /// WebStudioException and communication exceptions.
    /// </summary>
    public partial class ErrorDialog
    {
        public static readonly string DefaultTitle = StudioStrings.ErrorWindowDefaultTitle;
        private static readonly string DefaultMessage = StudioStrings.ErrorWindowDefaultMessage;
        private static readonly string CommunicationErrorMessage = StudioStrings.CommunicationErrorMessage;

        /// <summary>
        /// Collapsed width; expanding details switches to InitialExpandedSize, or to the size the
        /// user last left it at.
        /// </summary>
        private const double InitialWidth = 400;
        private static readonly Size InitialExpandedSize = new Size(400, 300);
        
        /// <summary>
        /// Size.Empty marks a size not yet measured.
        /// </summary>
        private Size collapsedSize = Size.Empty;
        private Size previousSize = Size.Empty;

        private string userId;
        
        /// <summary>
        /// Set by InitException for server faults; ShowError hands these to the studio's session
        /// handling instead of opening the dialog.
        /// </summary>
        private bool timeoutError;
        private bool duplicateLoginError;
        private bool loginSessionError;

        /// <summary>
        /// Creates a new ErrorDialog instance by using the given 
        /// WebStudioException or communication exception.
        /// </summary>
        /// <param name="e">An exception</param>
        public ErrorDialog(Exception e)
        {
            InitializeComponent();
            InitException(e, null, null);
        }

        /// <summary>
        /// Creates a new ErrorDialog instance by using the given options.
        /// </summary>
        /// <param name="title">A title of the dialog</param>
        /// <param name="message">A message of the dialog</param>
        public ErrorDialog(string title, string message)
            : this(title, message, string.Empty)
        {
        }

        /// <summary>
        /// Creates a new ErrorDialog instance by using the given options.
        /// </summary>
        /// <param name="title">A title of the dialog</param>
        /// <param name="message">A message of the dialog</param>
        /// <param name="details">A detailed error message from server such as stack trace</param>
        public ErrorDialog(string title, string message, string details)
        {
            InitializeComponent();
            Init(title, message, details);
        }

        /// <summary>
        /// Creates a new ErrorDialog instance by using the given options.
        /// 
        /// If the given exception is a WebStudioException or a communication exception,
        /// the information in the exception will be used to initialize the properties of the dialog.
        /// If message is not null, it will be the message of the dialog.
        /// </summary>
        /// <param name="title">A title of the dialog, if null, defaultTitle will be used</param>
        /// <param name="message">A message of the dialog, if null, exception's message will be used</param>
        /// <param name="e">An exception</param>
        public ErrorDialog(string title, string message, Exception e)
        {
            InitializeComponent();
            InitException(e, title, message);
        }

        /// <summary>
        /// Shows the instance of this dialog.
        /// </summary>
        public void ShowError()
        {
            // Assumes the root visual is a MainPanel and uses its body panel as the owner.
            ShowError(((MainPanel)ApplicationContext.Application.RootVisual).BodyPanel);
        }

        /// <summary>
        /// Shows the instance of this dialog.
        /// </summary>
        /// <param name="owner">The owner(parent) of this dialog</param>
        public void ShowError(Panel owner)
        {
            // While the login page is up, session faults are not rerouted; they appear as an
            // ordinary error dialog.
            if (!IsLoginPageShowing())
            {
                // Flag checks come first; only after them is the server stack trace examined for
                // session faults.
                if (timeoutError)
                {
                    Studio.Instance.TimeoutError();
                    return;
                }

                if (duplicateLoginError)
                {
                    Studio.Instance.DuplicateLoginError(userId);
                    return;
                }

                if (loginSessionError)
                {
                    Studio.Instance.LoginSessionError();
                    return;
                }

                string details = DetailsTextBox.Text;
                if (!string.IsNullOrEmpty(details))
                {
                    using (var sr = new System.IO.StringReader(details))
                    {
                        // Only the first line of the details text is tested; it is expected to
                        // start with the Java exception class name.
                        string firstLine = sr.ReadLine();
                        if (firstLine.StartsWith("com.sollador.ds.kernel.modules.relayserver.RelayServerSessionException")) 
                        {
                            Studio.Instance.TimeoutError();
                        } 
                        else if (firstLine.StartsWith("com.sollador.ds.kernel.modules.relayserver.DuplicateLoginException")) 
                        {
                            // The duplicate login handler receives the message parsed out of that
                            // first line.
                            string msg = ExceptionUtil.GetJavaExceptionMessage(firstLine);
                            Studio.Instance.DuplicateLoginError(msg);
                        } 
                        else if (firstLine.StartsWith("com.sollador.ds.common.auth.LoginIsRequiredException")) 
                        {
                            Studio.Instance.LoginSessionError();
                        } 
                        else 
                        {
                            // Any other server fault opens the dialog, with the details expander's
                            // toggle button passed to DialogUtil.
                            DialogUtil.ShowModalDialog(owner, this, DialogType.Error, StartupPosition.CenterScreen, GetDetailsExpanderToggleButton);
                        }
                    }
                }
                else
                {
                    DialogUtil.ShowModalDialog(owner, this, DialogType.Error, StartupPosition.CenterScreen, GetDetailsExpanderToggleButton);
                }
            }
            else
            {
                DialogUtil.ShowModalDialog(owner, this, DialogType.Error, StartupPosition.CenterScreen, GetDetailsExpanderToggleButton);
            }
        }

        private void Init(string header, string message, string details)
        {
            Header = header;
            // A blank or whitespace message falls back to the default text.
            MessageTextBox.Text = string.IsNullOrWhiteSpace(message) ? DefaultMessage : message;

            if (string.IsNullOrEmpty(details))
            {
                // With no details the expander is hidden, so the dialog cannot be resized open.
                DetailsExpander.Visibility = Visibility.Collapsed;
            }
            else
            {
                DetailsTextBox.Text = details;
            }

            IsResizable = false;
            Width = InitialWidth;
        }

        // when e is not a WebStudioException or a communication exception
        //    use title, message, e
        // when e is a WebStudioException or a communication exception
        //    when message is not null     use message
        //         title is not null       use title
        private void InitException(Exception e, string title, string message)
        {
            if (e != null)
            {
                // Communication errors always use the default title and message, ignoring any
                // title or message the caller passed.
                if (ExceptionUtil.IsCommunicationError(e))
                {
                    Init(DefaultTitle, CommunicationErrorMessage, ExceptionUtil.GetCommunicationErrorStackTrace(e));
                    return;
                }
                if (ExceptionUtil.IsServerError(e))
                {
                    // Only one flag is ever set, with timeout checked first.
                    if (ExceptionUtil.IsTimeoutError(e))
                    {
                        timeoutError = true;
                    }
                    else if (ExceptionUtil.IsDuplicateLoginError(e))
                    {
                        duplicateLoginError = true;
                        // For duplicate login the exception message is taken as the user id passed
                        // to the studio.
                        userId = e.Message;
                    }
                    else if (ExceptionUtil.IsLoginSessionError(e))
                    {
                        loginSessionError = true;
                    }
                    var safeTitle = string.IsNullOrEmpty(title) ? DefaultTitle : title;
                    var safeMessage = string.IsNullOrEmpty(message) ? e.Message : message;
                    // Server errors are cast to WebStudioException; IsServerError must return true
                    // only for that type or the cast throws.
                    var details = ((WebStudioException)e).ServerStackTrace;
                    Init(safeTitle, safeMessage, details);
                    return;
                }
                else
                {
                    var safeTitle = string.IsNullOrEmpty(title) ? DefaultTitle : title;
                    // A plain exception's own message is not shown; the default message is used
                    // instead, with the full exception text kept in the details.
                    var serverMessage = e is WebStudioException ? e.Message : DefaultMessage;
                    var safeMessage = string.IsNullOrEmpty(message) ? serverMessage : message;
                    var details = e.ToString();
                    Init(safeTitle, safeMessage, details);
                    return;
                }
            }

            // Show Default ErrorMessage
            Init(DefaultTitle, DefaultMessage, string.Empty);
        }

        #region Event Handlers

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnDetailsExpanded(object sender, RoutedEventArgs e)
        {
            // On the first expansion use the preset size; after that restore whatever size the
            // user had when collapsing.
            if (previousSize == Size.Empty)
            {
                Width = InitialExpandedSize.Width;
                Height = InitialExpandedSize.Height;
            }
            else
            {
                Width = previousSize.Width;
                Height = previousSize.Height;
            }

            IsResizable = true;
        }

        private void OnDetailsCollapsed(object sender, RoutedEventArgs e)
        {
            // Records the expanded size so the next expansion restores it.
            previousSize = RenderSize;
            Width = collapsedSize.Width;
            Height = collapsedSize.Height;
            IsResizable = false;
        }

        private void OnErrorDialogLayoutUpdated(object sender, EventArgs e)
        {
            // The first layout pass measures the collapsed dialog; that size becomes the minimum
            // and the target for collapsing.
            if (collapsedSize == Size.Empty)
            {
                collapsedSize = RenderSize;
                MinWidth = collapsedSize.Width;
                MinHeight = collapsedSize.Height;
            }
        }

        #endregion

        private static bool IsLoginPageShowing()
        {
            var mainPanel = (MainPanel)Application.Current.RootVisual;
            return mainPanel.IsLoginPageShowing;
        }

        /// <summary>
        /// Gives the details expander's toggle button to DialogUtil so it can address that control.
        /// </summary>
        private static Control GetDetailsExpanderToggleButton(XamDialogWindow dialog)
        {
            var ed = (ErrorDialog) dialog;
            Expander expander = ed.DetailsExpander;
            return ControlUtil.FindChild<ToggleButton>(expander);
        }
    }
}
