/*
 * Immutable event data holding a header and a message for a progress dialog request; both are set
 * once in the constructor and exposed only through getters.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel
{
    public class ProgressDialogRequestEventArgs : EventArgs
    {
        readonly string header;
        readonly string message;

        public ProgressDialogRequestEventArgs(string header, string message)
        {
            this.header = header;
            this.message = message;
        }

        public string Header
        {
            get { return header; }
        }

        public string Message
        {
            get { return message; }
        }
    }
}
