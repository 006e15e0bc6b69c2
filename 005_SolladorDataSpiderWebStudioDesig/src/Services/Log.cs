/*
 * Defines the kinds of log entry the designer can emit. Log is an empty abstract base, so
 * consumers tell the entries apart by type: MessageLog holds colored text, and FailureInfoLog
 * wraps a FailureInfo.
 */
using System.Windows.Media;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
    /// <summary>
    /// Has no members of its own, so an entry's content is reached only by casting it to a concrete
    /// subclass.
    /// </summary>
    public abstract class Log
    {
        protected Log()
        {
        }
    }

    public class MessageLog : Log
    {
        readonly Color color;
        readonly string message;

        /// <summary>
        /// Both arguments are asserted at construction, so an entry never holds a null message.
        /// </summary>
        public MessageLog(Color color, string message)
        {
            Assert.NotNull(color, "Color");
            Assert.NotNull(message, "Message");
            this.color = color;
            this.message = message;
        }

        public Color Color
        {
            get { return color; }
        }

        public string Message
        {
            get { return message; }
        }
    }

    public class FailureInfoLog : Log
    {
        readonly FailureInfo failureInfo;

        /// <summary>
        /// Wraps a FailureInfo that must be non-null, so it can appear in the same log stream as
        /// text messages.
        /// </summary>
        public FailureInfoLog(FailureInfo failureInfo)
        {
            Assert.NotNull(failureInfo, "FailureInfo");
            this.failureInfo = failureInfo;
        }

        public FailureInfo FailureInfo
        {
            get { return failureInfo; }
        }
    }
}
