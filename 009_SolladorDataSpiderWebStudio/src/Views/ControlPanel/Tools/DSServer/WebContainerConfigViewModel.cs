/*
 * Backs an editing view for the web container's port, SSL and key-store password settings. The
 * constructor asks the system service for the current configuration. Its callback wraps that
 * configuration in Config and clears IsLocked, which starts true. IsPortValid, IsSslPortValid and
 * HasChanges each recompute CanApply through SetCanApply whenever they are set, so CanApply is
 * true only when all three are true. ApplyChanges sends the values held in Config back through the
 * service. Its callback replaces Config with the returned configuration, clears CanApply and
 * raises ChangesSaved.
 */
using System;
using System.ComponentModel;
using System.Text;

using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Services;
using static Sollador.DataSpider.WebStudio.Views.Studio;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    public class WebContainerConfigViewModel : INotifyPropertyChanged
    {
        private readonly ISystemService systemService;
        private readonly char passwordChar;

        private WebContainerConfigModel configModel;
        private string maskedPassword;

        private bool canApply;
        private bool isPortValid;
        private bool isSslPortValid;
        private bool hasChanges;

        /// <summary>
        /// Both events start with an empty handler, so they are raised below without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (_, __) => { };
        public event EventHandler ChangesSaved = (_, __) => { };

        public WebContainerConfigViewModel(char passwordChar)
        {
            this.passwordChar = passwordChar;
            this.systemService = StudioContext.GetService<ISystemService>();

            // Config stays null until this callback runs, and IsLocked stays true until then.
            this.systemService.GetWebContainerConfig(config =>
            {
                Config = new WebContainerConfigModel(this, config);
                IsLocked = false;
            });
        }

        public void ApplyChanges()
        {
            var wcConfig = new Models.Server.SystemService.WebContainerConfigArgs()
                         {
                             Port = configModel.Port,
                             IsSslEnabled = configModel.IsSslEnabled,
                             SslPort = configModel.SslPort,
                             KeyStorePassword = configModel.KeyStorePassword
                         };

            // Config is rebuilt from the configuration this callback receives, not from
            // configModel, so the view shows what the service returned.
            systemService.UpdateWebContainerConfig(wcConfig, config =>
            {
                Config = new WebContainerConfigModel(this, config);
                CanApply = false;

                ChangesSaved(this, EventArgs.Empty);
            });
        }

        public WebContainerConfigModel Config
        {
            get { return configModel; }
            private set
            {
                configModel = value;
                NotifyPropertyChanged("Config");
            }
        }

        public bool IsLoginUserRoot
        {
            get { return StudioContext.LoginUser.IsRoot; }
        }

        public bool CanEditSslConfig
        {
            get { return IsLoginUserRoot && Config.IsSslEnabled; }
        }

        public string MaskedPassword
        {
            get { return maskedPassword; }
            set
            {
                // Only the length of value is kept: each character becomes one passwordChar, so
                // "abc" with '*' stores "***".
                var sb = new StringBuilder();

                foreach (char c in value)
                {
                    sb.Append(passwordChar);
                }

                maskedPassword = sb.ToString();
                NotifyPropertyChanged("MaskedPassword");
            }
        }

        public bool CanApply
        {
            get { return canApply; }
            set
            {
                canApply = value;
                NotifyPropertyChanged("CanApply");
            }
        }

        public bool IsPortValid
        {
            get { return isPortValid; }
            set 
            { 
                isPortValid = value;
                SetCanApply();
            }
        }

        public bool IsSslPortValid
        {
            get { return isSslPortValid; }
            set
            {
                isSslPortValid = value;
                SetCanApply();
            }
        }

        public bool HasChanges
        {
            get { return hasChanges; }
            set
            {
                hasChanges = value;
                SetCanApply();
            }
        }

        private bool isLocked = true;
        public bool IsLocked
        {
            get { return isLocked; }
            set
            {
                isLocked = value;
                NotifyPropertyChanged("IsLocked");
            }
        }

        /// <summary>
        /// Each of the three validity setters calls this. None of them raises PropertyChanged for
        /// its own name; only CanApply raises it, through its setter.
        /// </summary>
        private void SetCanApply()
        {
            CanApply = IsPortValid && IsSslPortValid && HasChanges;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
