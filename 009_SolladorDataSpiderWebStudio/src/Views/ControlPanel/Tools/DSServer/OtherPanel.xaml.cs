/*
 * Offers three server actions: clearing temporary files, rebooting and shutting down. Labels and
 * tooltips are formatted with the product abbreviation. During cleanup the button stays disabled
 * until OtherPanelViewModel raises CleanupCompleted. The completion message then blinks, and the
 * button is re-enabled based on CanExecute. Reboot and shutdown send the request through the view
 * model first, then reboot or shut down the Studio client.
 */
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Views.Util;
using System.Windows;
using System.Windows.Controls;
using static Sollador.DataSpider.WebStudio.Views.Studio;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// 기타 Panel
    /// </summary>
    public partial class OtherPanel
    {
        private readonly OtherPanelViewModel viewModel;

        public OtherPanel()
        {
            InitializeComponent();

            InitText();

            viewModel = new OtherPanelViewModel();
            viewModel.CleanupCompleted += OnCleanupCompleted;

            DataContext = viewModel;
        }

        private void InitText()
        {
            RebootTitle.Text = string.Format(DSServerStrings.RebootServer, ProductInfo.Abbreviation);
            RebootDescription.Text = string.Format(DSServerStrings.RebootServerDescription, ProductInfo.Abbreviation);
            ToolTipService.SetToolTip(RebootButton, string.Format(DSServerStrings.RebootServerToolTip, ProductInfo.Abbreviation));

            ShutdownTitle.Text = string.Format(DSServerStrings.ShutdownServer, ProductInfo.Abbreviation);
            ShutdownDescription.Text = string.Format(DSServerStrings.ShutdownServerDescription, ProductInfo.Abbreviation);
            ToolTipService.SetToolTip(ShutdownButton, string.Format(DSServerStrings.ShutdownServerToolTip, ProductInfo.Abbreviation));
        }

        private void OnCleanupCompleted(object sender, System.EventArgs e)
        {
            // Made visible before blinking, because a click hides it again for the next run.
            CleanupComplatedMessage.Visibility = Visibility.Visible;
            AnimationUtil.Blink(CleanupComplatedMessage, () =>
                                                             {
                                                                 // Runs after the blink ends, so the button is
                                                                 // re-enabled only if the view model still allows the
                                                                 // action.
                                                                 TmpCleanupButton.IsEnabled = viewModel.CanExecute;
                                                             });
        }

        private void OnTmpCleanupButtonClick(object sender, RoutedEventArgs e)
        {
            // Disabling the button stops a second cleanup request before the first completes.
            TmpCleanupButton.IsEnabled = false;
            CleanupComplatedMessage.Visibility = Visibility.Collapsed;
            viewModel.CleanupTmp();
        }

        private void OnRebootButtonClick(object sender, RoutedEventArgs e)
        {
            // The server request comes first, then the client restarts through Studio.
            viewModel.Reboot();
            Studio.Instance.Reboot();
        }

        private void OnShutdownButtonClick(object sender, RoutedEventArgs e)
        {
            viewModel.Shutdown();
            Studio.Instance.Shutdown();
        }
    }
}
