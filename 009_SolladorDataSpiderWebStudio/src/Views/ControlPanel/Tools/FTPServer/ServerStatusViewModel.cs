/*
 * Presents the FTP server's current status as bindable display values: an availability flag, image
 * opacity, glow colour and a localised status message. Each value is computed on every read from
 * the IFTPServerService status. The constructor raises property changes once for the current
 * status and then subscribes to ServerStatusChanged, whose handler repeats the same notifications
 * so bindings re-read the derived properties.
 */
using System;




using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.FTPServer;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.FTPServer;
using Sollador.DataSpider.WebStudio.Services;

using System.ServiceModel;
using System.ComponentModel.Composition;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.FTPServer
{
    public class ServerStatusViewModel : StudioBaseViewModel
    {
        private readonly IFTPServerService ftpServerService;

        public ServerStatusViewModel(StudioContext studioContext)
            : base(studioContext)
        {
            this.ftpServerService = studioContext.GetService<IFTPServerService>();
            // Notifies the derived properties before subscribing, so bindings pick up the status
            // the service already holds when this view model is created.
            this.Refresh(this.ftpServerService.ServerStatus);
            this.ftpServerService.ServerStatusChanged +=
                    new EventHandler<ValueChangedEventArgs<ServerStatus>>(OnServerStatusChanged);
        }

        public bool Available
        {
            // Only Started counts as available; Starting, Stopping, Restarting and Stopped all dim
            // the display.
            get { return this.ftpServerService.ServerStatus == ServerStatus.Started; }
        }

        public double RepositoryImageOpacity
        {
            get
            {
                if (!this.Available)
                {
                    // A half-opacity image marks the server as unavailable. For example, a
                    // Stopping server gives 0.5 and a Started one gives 1.
                    return 0.5;
                }
                else
                {
                    return 1;
                }
            }
        }

        public Color GlowEffectColor
        {
            get
            {
                if (!this.Available)
                {
                    // Opaque grey when unavailable, opaque gold (255, 215, 0) when Started.
                    return Color.FromArgb(255, 128, 128, 128);
                }
                else
                {
                    return Color.FromArgb(255, 255, 215, 0);
                }
            }
        }

        public string MessageText
        {
            get
            {
                String status;
                // Maps each of the five listed statuses to its resource text. Any other value
                // throws InvalidOperationException naming the value, so a new status member needs
                // its own case here.
                switch (this.ftpServerService.ServerStatus)
                {
                    case ServerStatus.Starting:
                        status = FTPServerStrings.ServerStatusStarting;
                        break;
                    case ServerStatus.Started:
                        status = FTPServerStrings.ServerStatusStarted;
                        break;
                    case ServerStatus.Stopping:
                        status = FTPServerStrings.ServerStatusStopping;
                        break;
                    case ServerStatus.Stopped:
                        status = FTPServerStrings.ServerStatusStopped;
                        break;
                    case ServerStatus.Restarting:
                        status = FTPServerStrings.ServerStatusRestarting;
                        break;
                    default:
                        throw new InvalidOperationException(String.Format(
                                "ServerStatus is invalid. value: {0}", this.ftpServerService.ServerStatus.ToString()));
                }
                // The chosen status text is formatted into the ServerStatus resource string; for
                // example, Stopped fills that template with ServerStatusStopped.
                return String.Format(FTPServerStrings.ServerStatus, status);
            }
        }

        private void OnServerStatusChanged(object sender, ValueChangedEventArgs<ServerStatus> e)
        {
            // Notify the property changed.
            this.Refresh(this.ftpServerService.ServerStatus);
        }

        /// <summary>
        /// Raises change notifications for the three derived properties. The status argument is not
        /// read, because each getter queries the service directly.
        /// </summary>
        private void Refresh(ServerStatus status)
        {
            this.NotifyPropertyChanged("RepositoryImageOpacity");
            this.NotifyPropertyChanged("GlowEffectColor");
            this.NotifyPropertyChanged("MessageText");
        }
    }
}
