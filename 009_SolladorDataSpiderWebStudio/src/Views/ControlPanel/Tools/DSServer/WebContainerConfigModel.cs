/*
 * Copies the four settings from the server's config into fields and resets the view model's flags,
 * so the editor opens valid and unchanged. Every setter stores its value, raises a change notice
 * and recomputes HasChanges against the untouched config. The port setters run their Range check
 * first. They store the value and mark the port valid only if that call returns.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// The editable copy of the web container settings the server returned. Each edit tells the
    /// view model whether the ports are valid and whether anything differs from the server's
    /// settings.
    /// </summary>
    public class WebContainerConfigModel : INotifyPropertyChanged
    {
        private readonly WebContainerConfigViewModel viewModel;
        /// <summary>
        /// This is never modified. It stays the baseline that HasChanges compares against.
        /// </summary>
        private readonly WebContainerConfig config;
        private int port;
        private bool isSslEnabled;
        private int sslPort;
        private string keyStorePassword;

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public WebContainerConfigModel(WebContainerConfigViewModel viewModel, WebContainerConfig config)
        {
            this.viewModel = viewModel;
            this.config = config;
            port = config.Port;
            isSslEnabled = config.IsSslEnabled;
            sslPort = config.SslPort;
            keyStorePassword = config.KeyStorePassword;

            // A null password is shown as an empty string.
            viewModel.MaskedPassword = keyStorePassword ?? string.Empty;
            viewModel.IsPortValid = true;
            viewModel.IsSslPortValid = true;
            viewModel.HasChanges = false;
        }

        /// <summary>
        /// Accepts 1 through 65535. For example, 0 or 70000 fail the check.
        /// </summary>
        [Range(1, 65535, ErrorMessageResourceType = typeof(DSServerStrings), ErrorMessageResourceName = "InvalidPortNumberErrorMessage")]
        public int Port
        {
            get { return port; }
            set
            {
                ValidationUtil.ValidateProperty(this, value, "Port");
                port = value;
                // This is reached only after validation has returned, so the flag tracks the last
                // accepted value.
                viewModel.IsPortValid = true;
                Changed("Port");
            }
        }

        public bool IsSslEnabled
        {
            get { return isSslEnabled; }
            set
            {
                isSslEnabled = value;
                Changed("IsSslEnabled");
            }
        }

        [Range(1, 65535, ErrorMessageResourceType = typeof(DSServerStrings), ErrorMessageResourceName = "InvalidPortNumberErrorMessage")]
        public int SslPort
        {
            get { return sslPort; }
            set
            {
                ValidationUtil.ValidateProperty(this, value, "SslPort");
                sslPort = value;
                // This follows the same order as Port: validate, then store, then mark valid.
                viewModel.IsSslPortValid = true;
                Changed("SslPort");
            }
        }

        public string KeyStorePassword
        {
            get { return keyStorePassword; }
            set
            {
                keyStorePassword = value;
                // A null password shows as an empty mask.
                viewModel.MaskedPassword = value ?? string.Empty;
                Changed("KeyStorePassword");
            }
        }

        private void Changed(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            // Each value is compared with the server's config, not with the previous edit. For
            // example, Port 8080 changed to 8081 sets HasChanges true, and changing it back to
            // 8080 clears it. A null password and an empty one count as different.
            viewModel.HasChanges = port != config.Port || isSslEnabled != config.IsSslEnabled ||
                                   sslPort != config.SslPort || keyStorePassword != config.KeyStorePassword;
        }
    }
}
