/*
 * UserNotification is a static facade that forwards every Message, Warning, Error and Alert call
 * to a replaceable MessageHandler, and that handler defaults to ConsoleMessageHandler.
 * ConsoleMessageHandler formats each call as text prefixed with its kind and hands it to
 * DebugUtil.Log. Its output therefore reaches the browser console only when Log's own conditions
 * hold. Assigning DelegateTarget redirects all later notifications for the whole application.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;

namespace Sollador.DataSpider.Framework.Util
{
    /// <summary>
    /// Shows or records the notifications that UserNotification forwards.
    /// </summary>
    public interface MessageHandler
    {
        void Message(string title, string message);
        void Message(string title, string message, string detail);
        void Message(string title, string message, string detail, string linkText, Action hyperLinkClick);
        void Warning(string title, string message);
        void Warning(string title, string message, string detail);
        void Error(Exception e);
        void Error(string message);
        void Error(string title, string message, string detail);
        void Alert(string message, Exception e);
        void Alert(string message, string detail);
    }

    public static class UserNotification
    {
        /// <summary>
        /// A static default means notifications work before any handler is assigned, and every
        /// caller shares whichever handler is current.
        /// </summary>
        private static MessageHandler delegateTarget = new ConsoleMessageHandler();

        public static MessageHandler DelegateTarget
        {
            get { return delegateTarget; }
            set
            {
                // The value goes through Assert.NotNull before it is stored.
                Assert.NotNull(value, "DelegateTarget");             
                delegateTarget = value;
            }
        }

        public static void Message(string title, string message)
        {
            // Every forwarding method reads the field at call time, so a handler swap affects
            // calls made after it.
            delegateTarget.Message(title, message);
        }

        public static void Message(string title, string message, string detail)
        {
            delegateTarget.Message(title, message, detail);
        }

        public static void Message(string title, string message, string detail, string linkText, Action hyperLinkClick)
        {
            delegateTarget.Message(title, message, detail, linkText, hyperLinkClick);
        }

        public static void Warning(string title, string message)
        {
            delegateTarget.Warning(title, message);
        }

        public static void Warning(string title, string message, string detail)
        {
            delegateTarget.Warning(title, message, detail);
        }

        public static void Error(Exception e)
        {
            delegateTarget.Error(e);
        }

        public static void Error(string message)
        {
            delegateTarget.Error(message);
        }

        public static void Error(string title, string message, string detail)
        {
            delegateTarget.Error(title, message, detail);
        }

        public static void Alert(string message, Exception e)
        {
            delegateTarget.Alert(message, e);
        }

        /// <summary>
        /// Detail defaults to an empty string, so Alert("Saved") is logged as "Alert: Saved"
        /// followed by a line break and nothing more.
        /// </summary>
        public static void Alert(string message, string detail = "")
        {
            delegateTarget.Alert(message, detail);
        }
    }

    /// <summary>
    /// Default handler: it turns each notification into one string and sends it to DebugUtil.Log.
    /// </summary>
    public class ConsoleMessageHandler : MessageHandler
    {
        public void Message(string title, string message)
        {
            // Message("Load", "done") produces the text Message: 'Load': done.
            string text = string.Format("Message: '{0}': {1}", title, message);
            DebugUtil.Log(text);
        }

        public void Message(string title, string message, string detail)
        {
            string text = string.Format("Message: '{0}': {1}\n{2}", title, message, detail);
            DebugUtil.Log(text);
        }

        public void Message(string title, string message, string detail, string linkText, Action hyperLinkClick)
        {
            // linkText is printed as a fourth line and hyperLinkClick is never invoked.
            string text = string.Format("Message: '{0}': {1}\n{2}\n{3}", title, message, detail, linkText);
            DebugUtil.Log(text);
        }

        public void Warning(string title, string message)
        {
            string text = string.Format("Warning: '{0}': {1}", title, message);
            DebugUtil.Log(text);
        }

        public void Warning(string title, string message, string detail)
        {
            string text = string.Format("Warning: '{0}': {1}\n{2}", title, message, detail);
            DebugUtil.Log(text);
        }

        public void Error(Exception e)
        {
            // String concatenation calls e.ToString(), which gives type, message and stack trace;
            // a null e becomes an empty string, logging just "Error: ".
            Error("" + e);
        }

        public void Error(string message)
        {
            string text = string.Format("Error: {0}", message);
            DebugUtil.Log(text);
        }

        public void Error(string title, string message, string detail)
        {
            string text = string.Format("Error: '{0}': {1}\n{2}", title, message, detail);
            DebugUtil.Log(text);
        }

        public void Alert(string message, Exception e)
        {
            // Unlike Error(Exception), this calls ToString directly, so a null e throws
            // NullReferenceException.
            Alert(message, e.ToString());
        }

        public void Alert(string message, string detail)
        {
            string text = string.Format("Alert: {0}\n{1}", message, detail);
            DebugUtil.Log(text);
        }
    }
}
