/*
 * Event data for LogoutOverlay.ButtonClicked; it carries which button was pressed as an immutable
 * LogoutOverlayResult.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views
{
    public class LogoutOverlayButtonClickedEventArgs : EventArgs
    {
        private readonly LogoutOverlayResult result;

        public LogoutOverlayButtonClickedEventArgs(LogoutOverlayResult result)
        {
            this.result = result;
        }

        public LogoutOverlayResult Result
        {
            get
            {
                return this.result;
            }
        }
    }
}
