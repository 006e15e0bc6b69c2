/*
 * Panel that edits the server log settings through DSLogConfigViewModel. Text edits re-run
 * validation and refresh the apply command's enabled state. A completed save shows a blinking
 * confirmation message, and a click hides it again.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;

using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Views.Util;

#endregion

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    public partial class DSLogConfigPanel : UserControl
    {

        #region Private Fields

        readonly DSLogConfigViewModel viewModel;

        #endregion

        #region Ctor

        public DSLogConfigPanel()
        {
            InitializeComponent();

            // The header text is built from a resource format string filled with the product
            // abbreviation.
            HeaderMessage.Text = string.Format(DSServerStrings.DSLogConfigHeader, ProductInfo.Abbreviation);

            viewModel = new DSLogConfigViewModel();
            viewModel.ChangeSaved += OnChangeSaved;
            DataContext = viewModel;
        }

        #endregion

        #region Event Handling Methods

        void OnChangeSaved(object sender, System.EventArgs e)
        {
            SaveCompletedMessage.Visibility = Visibility.Visible;
            AnimationUtil.Blink(SaveCompletedMessage);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel.ValidationService.Validate();
            // Re-announces apply availability, since validation results may have changed what can
            // be applied.
            viewModel.NotifyApplyCanExecuteChanged();
        }

        void OnClick(object sender, RoutedEventArgs e)
        {
            SaveCompletedMessage.Visibility = Visibility.Collapsed;
        }

        #endregion

    }
}
