/*
 * Immutable log entry holding a display color, message text and failure details. Instances sort
 * only by the integer order given at construction, not by text or color.
 */
using System;
using System.Windows.Media;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Views.History
{
    public class LogMessage : IComparable<LogMessage>
    {
        readonly Color color;
        readonly string message;
        readonly int order;
        readonly FailureInfo failureInfo;

        public Color Color
        {
            get { return color; }
        }

        public string Message
        {
            get { return message; }
        }

        public FailureInfo FailureInfo
        {
            get { return failureInfo; }
        }

        public LogMessage(Color color, string message, int order, FailureInfo failureInfo)
        {
            this.color = color;
            this.message = message;
            this.order = order;
            this.failureInfo = failureInfo;
        }

        /// <summary>
        /// Compares only the order values, so two entries with equal order compare as 0 even if
        /// their text differs. A null other throws, because other.order is read directly.
        /// </summary>
        public int CompareTo(LogMessage other)
        {
            return order.CompareTo(other.order);
        }
    }
}
