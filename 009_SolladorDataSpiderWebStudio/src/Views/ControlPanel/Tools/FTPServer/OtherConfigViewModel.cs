/*
 * Drives start, stop and restart of the FTP server from the control panel through an
 * IFTPServerService obtained from the studio context. Three ICommand classes each hold the view
 * model and call its StartServer, StopServer or RestartServer. Each of those sends its request
 * and, in the service callback, turns a server-side error or an unexpected final status into a
 * WebStudioException; otherwise it raises the matching Completed event. The view model subscribes
 * to the service's ServerStatusChanged event and re-raises CanExecuteChanged on all three commands
 * plus a ServerStatus property change, so bound controls re-evaluate whenever the status moves.
 * Status is read from the service on every access rather than copied into this class.
 */
using System;




using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.FTPServer;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.FTPServer;
using Sollador.DataSpider.WebStudio.Services;

using System.ServiceModel;
using System.ComponentModel.Composition;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.FTPServer
{
    public class OtherConfigViewModel : StudioBaseViewModel
    {
        /// <summary>
        /// Created once in the constructor and exposed through read-only properties, so bindings
        /// keep the same instances whose CanExecuteChanged is raised from OnServerStatusChanged.
        /// </summary>
        private readonly StartCommand startCommand;
        private readonly StopCommand stopCommand;
        private readonly RestartCommand restartCommand;

        /// <summary>
        /// Initialised with empty handlers so they can be raised without a null check even when
        /// nothing has subscribed.
        /// </summary>
        public event EventHandler StartServerCompleted = (sender, e) => { };
        public event EventHandler RestartServerCompleted = (sender, e) => { };
        public event EventHandler StopServerCompleted = (sender, e) => { };

        private readonly IFTPServerService ftpServerService;

        public OtherConfigViewModel(StudioContext studioContext)
            : base(studioContext)
        {
            // Every status property and server call below goes through this service.
            this.ftpServerService = studioContext.GetService<IFTPServerService>();

            this.startCommand = new StartCommand(this);
            this.stopCommand = new StopCommand(this);
            this.restartCommand = new RestartCommand(this);

            // Keeps command enablement in step with the service status; the handler is not removed
            // anywhere in this class.
            this.ftpServerService.ServerStatusChanged +=
                    new EventHandler<ValueChangedEventArgs<ServerStatus>>(OnServerStatusChanged);

            // Requests the current status with an empty callback, so the result is used here only
            // through the service's ServerStatus property and the ServerStatusChanged handler.
            this.ftpServerService.GetServerStatus((status) => { });
        }

        public StartCommand StartCommand
        {
            get { return this.startCommand; }
        }

        public StopCommand StopCommand
        {
            get { return this.stopCommand; }
        }

        public RestartCommand RestartCommand
        {
            get { return this.restartCommand; }
        }

        public ServerStatus ServerStatus
        {
            get { return this.ftpServerService.ServerStatus; }
        }

        public bool IsServerStarted
        {
            // Starting, Stopping and Restarting make both IsServerStarted and IsServerStopped
            // false, which disables all three commands while a transition is under way.
            get { return this.ftpServerService.ServerStatus == ServerStatus.Started; }
        }

        public bool IsServerStopped
        {
            get { return this.ftpServerService.ServerStatus == ServerStatus.Stopped; }
        }

        public void StartServer()
        {
            // The callback first checks for a server-side error, then checks the final status, and
            // raises StartServerCompleted only when both checks pass.
            this.ftpServerService.StartServer((response) =>
            {
                if (CommandUtil.HasServerError(response))
                {
                    // On a server error, the first result's exception and stackTrace params supply
                    // the Java class name and server stack trace, which are copied onto the thrown
                    // exception.
                    Param exceptionParam = response.Results[0].GetParam("exception");
                    Param stackTraceParam = response.Results[0].GetParam("stackTrace");
                    WebStudioException exception = new WebStudioException(FTPServerStrings.StartRequestFailedErrorMessage);
                    exception.JavaClassName = exceptionParam["className"];
                    exception.ServerStackTrace = stackTraceParam.Text;
                    throw exception;
                }

                // In this timing, The server status should be "Started". Otherwise the start process was failed.
                if (this.ftpServerService.ServerStatus != ServerStatus.Started)
                {
                    // Occured the unexpected error in the server.
                    WebStudioException exception =
                            new WebStudioException(FTPServerStrings.StartFailedErrorMesaage);
                    // This check passes only if the service's ServerStatus already reads Started
                    // by the time the callback runs.
                    throw exception;
                }

                // It’s Successfully completed to start a server.
                this.StartServerCompleted(this, EventArgs.Empty);
            });
        }

        public void StopServer()
        {
            // Same two-stage check as StartServer, but success requires the status to read
            // Stopped, and it raises StopServerCompleted.
            this.ftpServerService.StopServer((response) =>
            {
                if (CommandUtil.HasServerError(response))
                {
                    Param exceptionParam = response.Results[0].GetParam("exception");
                    Param stackTraceParam = response.Results[0].GetParam("stackTrace");
                    WebStudioException exception = new WebStudioException(FTPServerStrings.StopRequestFailedErrorMessage);
                    exception.JavaClassName = exceptionParam["className"];
                    exception.ServerStackTrace = stackTraceParam.Text;
                    throw exception;
                }

                // In this timing, The server status should be "Stopped". Otherwise the stop process was failed.
                if (this.ftpServerService.ServerStatus != ServerStatus.Stopped)
                {
                    // Occured the unexpected error in the server.
                    WebStudioException exception =
                            new WebStudioException(FTPServerStrings.StopFailedErrorMessage);
                    throw exception;
                }

                // It’s Successfully completed to stop a server.
                this.StopServerCompleted(this, EventArgs.Empty);
            });
        }

        public void RestartServer()
        {
            // The restart counts as successful only when the status reads Started again when the
            // callback runs; Restarting or Stopped at that point throws with
            // RestartFailedErrorMessage.
            this.ftpServerService.RestartServer((response) =>
            {
                if (CommandUtil.HasServerError(response))
                {
                    Param exceptionParam = response.Results[0].GetParam("exception");
                    Param stackTraceParam = response.Results[0].GetParam("stackTrace");
                    WebStudioException exception = new WebStudioException(FTPServerStrings.RestartRequestFailedErrorMessage);
                    exception.JavaClassName = exceptionParam["className"];
                    exception.ServerStackTrace = stackTraceParam.Text;
                    throw exception;
                }

                // In this timing, The server status should be "Started". Otherwise the restart process was failed.
                if (this.ftpServerService.ServerStatus != ServerStatus.Started)
                {
                    // Occured the unexpected error in the server.
                    WebStudioException exception =
                            new WebStudioException(FTPServerStrings.RestartFailedErrorMessage);
                    throw exception;
                }

                // It’s Successfully completed to restart a server.
                this.RestartServerCompleted(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Re-raises CanExecuteChanged on all three commands so bound controls re-query CanExecute,
        /// then notifies ServerStatus for bindings on that property.
        /// </summary>
        private void OnServerStatusChanged(object sender, ValueChangedEventArgs<ServerStatus> e)
        {
            this.startCommand.NotifyCanExecuteChanged();
            this.stopCommand.NotifyCanExecuteChanged();
            this.restartCommand.NotifyCanExecuteChanged();
            this.NotifyPropertyChanged("ServerStatus");
        }
    }

    /// <summary>
    /// Enabled only for a root login user while the server is Stopped; Execute delegates to the
    /// view model.
    /// </summary>
    public class StartCommand : ICommand
    {
        private readonly OtherConfigViewModel viewModel;
        public event EventHandler CanExecuteChanged = (sender, e) => { };

        public StartCommand(OtherConfigViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public bool CanExecute(object parameter)
        {
            // Reads the login user from the static Studio.StudioContext, not from the context
            // passed to the view model.
            return Studio.StudioContext.LoginUser.IsRoot && this.viewModel.IsServerStopped;
        }

        public void Execute(object parameter)
        {
            this.viewModel.StartServer();
        }

        /// <summary>
        /// Called from OtherConfigViewModel.OnServerStatusChanged; the event's empty default
        /// handler lets it be raised with no subscribers.
        /// </summary>
        public void NotifyCanExecuteChanged()
        {
            this.CanExecuteChanged(this, EventArgs.Empty);
        }
    }

    public class StopCommand : ICommand
    {
        private readonly OtherConfigViewModel viewModel;
        public event EventHandler CanExecuteChanged = (sender, e) => { };

        public StopCommand(OtherConfigViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public bool CanExecute(object parameter)
        {
            // Requires a root user and a Started server. For example, while the status is
            // Stopping, both IsServerStarted and IsServerStopped are false, so stop and start are
            // both disabled.
            return Studio.StudioContext.LoginUser.IsRoot && this.viewModel.IsServerStarted;
        }

        public void Execute(object parameter)
        {
            this.viewModel.StopServer();
        }

        public void NotifyCanExecuteChanged()
        {
            this.CanExecuteChanged(this, EventArgs.Empty);
        }
    }

    public class RestartCommand : ICommand
    {
        private readonly OtherConfigViewModel viewModel;
        public event EventHandler CanExecuteChanged = (sender, e) => { };

        public RestartCommand(OtherConfigViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public bool CanExecute(object parameter)
        {
            // Same condition as StopCommand: a restart is offered only from Started, never from
            // Stopped.
            return Studio.StudioContext.LoginUser.IsRoot && this.viewModel.IsServerStarted;
        }

        public void Execute(object parameter)
        {
            this.viewModel.RestartServer();
        }

        public void NotifyCanExecuteChanged()
        {
            this.CanExecuteChanged(this, EventArgs.Empty);
        }
    }
}
