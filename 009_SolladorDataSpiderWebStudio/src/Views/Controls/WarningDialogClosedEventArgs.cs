/*
 * Carries a closed WarningDialog's button result to Closed handlers; the value is fixed at
 * construction.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    public class WarningDialogClosedEventArgs : EventArgs
    {
        private readonly WarningDialogResult result;

        public WarningDialogClosedEventArgs(WarningDialogResult result)
        {
            this.result = result;
        }

        public WarningDialogResult Result
        {
            get { return result; }
        }
    }
}
