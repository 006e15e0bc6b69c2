/*
 * Immutable holder for a failure's message code, message and detail text. The constructor sets all
 * three and they are read through getters. None is checked, so any may be null.
 */
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class FailureInfo
    {
        private readonly string messageCode;
        private readonly string message;
        private readonly string detail;

        public string MessageCode
        {
            get { return messageCode; }
        }

        public string Message
        {
            get { return message; }
        }

        public string Detail
        {
            get { return detail; }
        }


        public FailureInfo(string messageCode, string message, string detail)
        {
            this.messageCode = messageCode;
            this.message = message;
            this.detail = detail;
        }
    }
}
