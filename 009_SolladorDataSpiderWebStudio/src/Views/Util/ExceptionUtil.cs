/*
 * Extension methods that classify exceptions and extract messages for display. Most checks compare
 * the JavaClassName of a WebStudioException with the fully qualified server class names held in
 * the constants. IsCommunicationError instead looks for a WebException, either given directly or
 * wrapped once inside a WebStudioException. GetJavaExceptionMessage takes the message out of the
 * first line of a server stack trace.
 */
using System;
using System.IO;
using System.Net;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Views.Util
{
    public static class ExceptionUtil
    {
        public const string RelayServerSessionException = "com.sollador.ds.kernel.modules.relayserver.RelayServerSessionException";
        public const string LoginException = "com.sollador.ds.common.auth.LoginException";
        public const string DuplicateLoginException = "com.sollador.ds.kernel.modules.relayserver.DuplicateLoginException";
        public const string LoginIsRequiredException = "com.sollador.ds.common.auth.LoginIsRequiredException";

        private const string MessageSeparator = ": ";

        /// <summary>
        /// <code>com.sollador.ds.kernel.modules.relayserver.RelayServerSessionException</code>.
        /// </summary>
        public static bool IsTimeoutError(this Exception e) {
            // Exact, case-sensitive string comparison; any other exception type is never a
            // timeout.
            return (e is WebStudioException) && ((WebStudioException)e).JavaClassName == RelayServerSessionException;
        }

        public static bool IsDuplicateLoginError(this Exception e)
        {
            return (e is WebStudioException) && ((WebStudioException)e).JavaClassName == DuplicateLoginException;
        }

        public static bool IsLoginSessionError(this Exception e) {
            return e is WebStudioException && ((WebStudioException)e).JavaClassName == LoginIsRequiredException; 
        }

        public static bool IsCommunicationError(this Exception e) {
            WebException we = null;

            if (e is WebStudioException) {
                // Only the immediate InnerException is checked; a WebException nested deeper is
                // not found.
                if (((WebStudioException)e).InnerException != null && ((WebStudioException)e).InnerException is WebException) {
                    we = (WebException)((WebStudioException)e).InnerException;
                }

            } else if (e is WebException) {
                we = (WebException)e;
            }

            // A WebException whose Status is Success does not count as a communication error.
            return we != null && we.Status != WebExceptionStatus.Success;
        }

        public static string GetCommunicationErrorStackTrace(this Exception e) {
            if (e is WebStudioException) {
                WebStudioException we = (WebStudioException)e;
                if (!string.IsNullOrEmpty(we.CommunicationErrorStackTrace)) {
                    return we.CommunicationErrorStackTrace;
                }
            }
            // Falls back to e.ToString() when the exception carries no stored communication trace.
            return e.ToString();
        }

        public static bool IsServerError(this Exception e) {
            if (e is WebStudioException) {
                WebStudioException we = (WebStudioException)e;
                // Dispatches to the WebStudioException overload; callers whose static type is
                // already WebStudioException bind to that overload directly.
                return IsServerError(we);
            }
            return false;
        }

        public static bool IsServerError(this WebStudioException e) {
            // A server error needs both a Java class name and a server stack trace; either being
            // null or empty gives false.
            return !string.IsNullOrEmpty(e.JavaClassName) && !string.IsNullOrEmpty(e.ServerStackTrace);
        }

        /// <summary>
        /// Gets duplicate login error message.
        /// </summary>
        /// <param name="userName">user name</param>
        /// <returns>message</returns>
        public static string GetDuplicateLoginErrorMessage(string userName) {
            return string.Format(StudioStrings.DuplicateLoginErrorMessage, userName);
        }

        public static string GetJavaExceptionMessage(string stackTrace) {
            using (StringReader sr = new StringReader(stackTrace)) {
                string line = sr.ReadLine();
                // The stack trace must have at least one line, or line is null. Example:
                // "a.b.SomeException: bad input" gives index 19 and returns "bad input"; a line
                // without ": " gives index -1 and loses only its first character.
                int index = line.IndexOf(MessageSeparator);
                return line.Substring(index + MessageSeparator.Length);
            }
        }
    }
}
