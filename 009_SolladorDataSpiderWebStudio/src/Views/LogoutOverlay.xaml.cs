/*
 * Overlay that asks the user to confirm logout. Show sets the confirmation text, reveals the
 * buttons and plays the LogoutAnimation storyboard; either button raises ButtonClicked with OK or
 * Cancel. After OK the overlay stays visible with a progress message and no buttons until Dispose
 * hides it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Views
{
    public partial class LogoutOverlay : UserControl
    {
        public event EventHandler<LogoutOverlayButtonClickedEventArgs> ButtonClicked = delegate { };
        
        /// <summary>
        /// Defaults to Cancel; each button handler sets it before the event is raised.
        /// </summary>
        private LogoutOverlayResult result = LogoutOverlayResult.Cancel;

        #region LogoutOverlay
        public LogoutOverlay()
        {
            InitializeComponent();
            this.Visibility = Visibility.Collapsed;
        }

        public void Show()
        {
            // Reset on every Show because a previous OK replaced the text and hid the buttons.
            this.Message.Text = StudioStrings.LogoutConfirmMessage;
            this.ButtonPanel.Visibility = Visibility.Visible;

            this.Visibility = Visibility.Visible;
            ((System.Windows.Media.Animation.Storyboard)this.Resources["LogoutAnimation"]).Begin(this);

            this.Focus();
        }


        /// <summary>
        /// Only hides the control; nothing is released.
        /// </summary>
        public void Dispose()
        {
            this.Visibility = Visibility.Collapsed;
        }

        private void OnButtonClicked(bool okButton)
        {
            if (okButton)
            {
                this.Message.Text = StudioStrings.LogoutInProgressMessage;
                this.ButtonPanel.Visibility = Visibility.Collapsed;
            }

            this.ButtonClicked(this, new LogoutOverlayButtonClickedEventArgs(this.result));
        }

        #endregion LogoutOverlay

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            this.result = LogoutOverlayResult.OK;
            this.OnButtonClicked(true);
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.result = LogoutOverlayResult.Cancel;
            this.OnButtonClicked(false);
        }
    }
}
