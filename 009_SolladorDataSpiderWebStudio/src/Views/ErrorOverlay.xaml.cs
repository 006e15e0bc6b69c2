/*
 * Overlay that starts collapsed, then displays one of three session-related error messages and
 * animates into view. Callers build an ErrorTypeInfo through its factory methods and pass it to
 * Show. Setting the Type dependency property runs its change callback, which writes the matching
 * text into the Message element. Show does nothing while the showing flag is set. The OK button
 * collapses the overlay, disables itself and raises Disposed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views
{
    public partial class ErrorOverlay
    {
        public enum ErrorType
        {
            Timeout,
            DuplicateLogin,
            LoginSession
        }

        /// <summary>
        /// Immutable pairing of an error kind with an optional payload; the private constructor
        /// means instances come only from the three factory methods.
        /// </summary>
        public class ErrorTypeInfo
        {
            private readonly ErrorType type;
            private readonly object infoObject;

            private ErrorTypeInfo(ErrorType type, object infoObject)
            {
                this.type = type;
                this.infoObject = infoObject;
            }

            public ErrorType Type
            {
                get { return type; }
            }

            /// <summary>
            /// The payload is set only for duplicate-login errors, where CreateMessage calls
            /// ToString on it, so it must not be null there; it is null for the other kinds.
            /// </summary>
            public object Info
            {
                get { return infoObject; }
            }

            public static ErrorTypeInfo NewTimeoutError()
            {
                return new ErrorTypeInfo(ErrorType.Timeout, null);
            }

            public static ErrorTypeInfo NewDuplicateLoginError(object infoObject)
            {
                return new ErrorTypeInfo(ErrorType.DuplicateLogin, infoObject);
            }

            public static ErrorTypeInfo NewLoginSessionError()
            {
                return new ErrorTypeInfo(ErrorType.LoginSession, null);
            }
        }

        /// <summary>
        /// Changing Type rebuilds the message text immediately, so the text is in place before Show
        /// makes the overlay visible; assigning the same instance again does not fire the callback.
        /// </summary>
        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register(
                "Type",
                typeof(ErrorTypeInfo),
                typeof(ErrorOverlay),
                new PropertyMetadata((d, e) =>
                    {
                        var type = (ErrorTypeInfo) e.NewValue;
                        var msg = (ErrorOverlay)d;
                        msg.Message.Text = CreateMessage(type);
                    }));

        // Indicates whether already showing
        private bool showing;

        // Raised when this overlay is disposed.
        private EventHandler disposed = (_, __) => {};
        /// <summary>
        /// The backing delegate starts with an empty handler, so Dispose can invoke it without a
        /// null check even after every subscriber has been removed.
        /// </summary>
        public event EventHandler Disposed
        {
            add { disposed += value; }
            remove { disposed -= value; }
        }

        public ErrorOverlay()
        {
            InitializeComponent();
            Visibility = Visibility.Collapsed;
        }

        public ErrorTypeInfo Type
        {
            get { return (ErrorTypeInfo)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        /// <summary>
        /// Guards the check and set of showing, so two overlapping Show calls cannot both start the
        /// animation.
        /// </summary>
        private readonly object lockObject = new object();

        public void Show(ErrorTypeInfo type)
        {
            lock(lockObject)
            {
                if(!showing)
                {
                    showing = true;
                    Type = type;
                    Visibility = Visibility.Visible;
                    // Dispose disables the button, so it is enabled again on each show.
                    OKButton.IsEnabled = true;
                    ((System.Windows.Media.Animation.Storyboard)Resources["ErrorAnimation"]).Begin(this);
                    Focus();
                }
            }
        }

        private void Dispose()
        {
            Visibility = Visibility.Collapsed;
            OKButton.IsEnabled = false;
            disposed(this, EventArgs.Empty);
        }

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        private static string CreateMessage(ErrorTypeInfo info)
        {
            switch (info.Type)
            {
                case ErrorType.Timeout:
                    return StudioStrings.TimeoutErrorMessage;
                
                case ErrorType.DuplicateLogin:
                    return ExceptionUtil.GetDuplicateLoginErrorMessage(info.Info.ToString());
                
                case ErrorType.LoginSession:
                    return StudioStrings.LoginSessionErrorMessage;
                
                default:
                    // Reached only for an ErrorType value outside the three named members, such as
                    // an integer cast to the enum.
                    throw new ArgumentException(string.Format("Unknown ErrorType: {0}", info));
            }
        }
    }
}
