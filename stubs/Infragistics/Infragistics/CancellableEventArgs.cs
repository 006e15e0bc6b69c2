// Stands in for Infragistics' CancellableEventArgs: event data whose handler may cancel the action.
using System;

namespace Infragistics
{
    public class CancellableEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }
}
