using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.FTPServer;
using System;

namespace Sollador.DataSpider.WebStudio.Services
{

    /// <summary>
    /// ConfigModel and ServerStatus hold the last loaded values and may be null until their loading
    /// calls have run.
    /// </summary>
    public interface IFTPServerService : IService
    {
        /// <summary>
        /// Gets the configuration model in this service, but it could be null when <see cref="LoadConfig"/> has not been called
        /// </summary>
        FTPConfigModel ConfigModel { get; }
        /// <summary>
        /// Gets the status of the FTP Server, but it could be null when <see cref="GetServerStatus"/> has not been called
        /// </summary>
        ServerStatus ServerStatus { get; }
        /// <summary>
        /// This event will be raised when the status of the FTP Server has changed
        /// </summary>
        event EventHandler<ValueChangedEventArgs<ServerStatus>> ServerStatusChanged;

        void LoadConfig(Action<FTPConfigModel> callback);
        /// <summary>
        /// The result comes back as a Response.
        /// </summary>
        void SaveConfig(FTPConfigModel newConfigModel, Action<Response> callback);
        void GetServerStatus(Action<ServerStatus> callback);
        /// <summary>
        /// Start, stop and restart each report through a Response; status changes are also raised
        /// through ServerStatusChanged.
        /// </summary>
        void StartServer(Action<Response> callback);
        void StopServer(Action<Response> callback);
        void RestartServer(Action<Response> callback);
    }
}
