/*
 * Application exception that can carry extra detail: a Java class name, a server stack trace, a
 * communication error stack trace and a details text, all set after construction. ToString returns
 * Details when it is non-empty and otherwise falls back to the standard exception text.
 */
using System;

namespace Sollador.DataSpider.WebStudio
{
    public class WebStudioException : Exception
    {
        public WebStudioException()
        { }

        public WebStudioException(string message)
            : base(message)
        { }

        public WebStudioException(string message, Exception inner)
            : base(message, inner)
        { }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Details))
            {
                return Details;
            }
            return base.ToString();
        }

        public string JavaClassName
        {
            get;
            set;
        }

        public string ServerStackTrace
        {
            get;
            set;
        }

        public string CommunicationErrorStackTrace
        {
            get;
            set;
        }

        public string Details
        {
            get;
            set;
        }
    }
}
