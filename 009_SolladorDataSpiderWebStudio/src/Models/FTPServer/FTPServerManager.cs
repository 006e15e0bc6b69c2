/*
 * Client-side manager for an FTP server's settings and run state. It talks to the host through two
 * channels: CommandUtil XML resources at "ftpServerManager/config/" load and save settings, and
 * studioContext command posts to "ftpServerManager" query, start, stop and restart the server. One
 * FTPConfigModel instance lasts for the object's lifetime. LoadConfig fills it in place and
 * SaveConfig copies into it, so anyone holding ConfigModel sees the updates. Before each start,
 * stop or restart post, the cached ServerStatus is set to a transitional value, and an error-free
 * reply replaces it using the response's isStopped flag.
 */
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;
using System;
using System.Xml.Linq;
namespace Sollador.DataSpider.WebStudio.Models.FTPServer
{
    public class FTPServerManager : IFTPServerService
    {
        #region Property ServerStatusChanged

        private readonly StudioContext studioContext;
        /// <summary>
        /// Created once and never replaced; LoadConfig and SaveConfig change this same object, so
        /// references handed out by ConfigModel stay current.
        /// </summary>
        private readonly FTPConfigModel configModel = new FTPConfigModel();

        /// <summary>
        /// Last known state. It holds the enum's default value until GetServerStatus or a start,
        /// stop or restart reply sets it.
        /// </summary>
        private ServerStatus serverStatus;
        /// <summary>
        /// Starts with an empty delegate so the ServerStatus setter can raise the event without a
        /// null check.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs<ServerStatus>> ServerStatusChanged = delegate { };

        #endregion Property ServerStatusChanged

        #region Constructors

        public FTPServerManager(StudioContext studioContext)
        {
            this.studioContext = studioContext;
        }

        #endregion Constructors

        #region Properties

        public FTPConfigModel ConfigModel
        {
            get { return configModel; }
        }

        public ServerStatus ServerStatus
        {
            get { return serverStatus; }
            // The event fires only when the value actually changes. For example, going from
            // Started to Starting raises it once, and assigning Started while already Started
            // raises nothing.
            private set
            {
                if (serverStatus != value)
                {
                    ServerStatus old = serverStatus;
                    serverStatus = value;

                    ServerStatusChanged(this, new ValueChangedEventArgs<ServerStatus>(old, serverStatus));
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// load the ftp server configuration.
        /// </summary>
        /// <param name="callback"></param>
        public void LoadConfig(Action<FTPConfigModel> callback)
        {
            // The resource is fetched asynchronously, so LoadConfig returns at once and the model
            // is filled only inside this delegate.
            CommandUtil.GetXmlResourceAsync("ftpServerManager/config/", delegate(XDocument doc)
            {
                Assert.NotNull(doc, "Document");

                // No element below is checked for null, so a missing element throws
                // NullReferenceException and non-numeric text makes int.Parse throw
                // FormatException. Either way the fields already assigned keep their new values
                // and the callback is not called.
                XElement startOptionElem = doc.Root.Element("startoptionenabled");
                // Lower-casing lets this read back what SaveConfig writes: bool.ToString() gives
                // "True", which becomes "true". Any other text, such as "yes", reads as false.
                configModel.IsStartOptionEnabled = startOptionElem.Value.ToLower() == "true";

                XElement portElem = doc.Root.Element("port");
                configModel.PortNo = int.Parse(portElem.Value);

                XElement actLocalPortElem = doc.Root.Element("activelocalport");
                configModel.ActiveModeLocalPortNo = int.Parse(actLocalPortElem.Value);

                XElement passPortOptElem = doc.Root.Element("passiveportoption");
                configModel.PassivePortOptionIntValue = int.Parse(passPortOptElem.Value);

                XElement passLocalPortElem = doc.Root.Element("passivelocalport");
                // The passive port setting is kept as raw text, while the other numeric settings
                // are parsed to int.
                configModel.PassiveModeLocalPortString = passLocalPortElem.Value;

                XElement timeoutElem = doc.Root.Element("idletimeout");
                configModel.IdleTimeout = int.Parse(timeoutElem.Value);

                XElement maxLoginsElem = doc.Root.Element("maxlogins");
                configModel.MaxLogins = int.Parse(maxLoginsElem.Value);

                XElement anonymousLoginElem = doc.Root.Element("anonymousloginenabled");
                configModel.IsAnonymousLoginEnabled = anonymousLoginElem.Value.ToLower() == "true";

                XElement maxAnonymousLoginsElem = doc.Root.Element("maxanonymouslogins");
                configModel.MaxAnonymousLogins = int.Parse(maxAnonymousLoginsElem.Value);

                // The callback receives the shared cached model itself, not a copy.
                if (callback != null)
                {
                    callback(configModel);
                }
            });
        }

        /// <summary>
        /// Save the ftp server configuration model.
        /// </summary>
        /// <param name="newConfigModel"></param>
        /// <param name="callback"></param>
        public void SaveConfig(FTPConfigModel newConfigModel, Action<Response> callback)
        {
            // Checked before the XML is built, so a null model fails here instead of partway
            // through building the document.
            Assert.NotNull(newConfigModel, "FTPConfigModel");

            #region XML
            // These element names match the ones LoadConfig reads, so a saved document loads back
            // field for field. Booleans are written as "True" or "False".
            XDocument doc =
                new XDocument(new object[] {
                new XElement("config", new object[] {                    
                    new XElement("startoptionenabled", newConfigModel.IsStartOptionEnabled.ToString()),
                    new XElement("port", newConfigModel.PortNo.ToString()),
                    new XElement("activelocalport", newConfigModel.ActiveModeLocalPortNo.ToString()),
                    new XElement("passiveportoption", newConfigModel.PassivePortOptionIntValue.ToString()),
                    new XElement("passivelocalport", newConfigModel.PassiveModeLocalPortString),
                    new XElement("idletimeout", newConfigModel.IdleTimeout.ToString()),
                    new XElement("maxlogins", newConfigModel.MaxLogins.ToString()),
                    new XElement("anonymousloginenabled", newConfigModel.IsAnonymousLoginEnabled.ToString()),
                    new XElement("maxanonymouslogins", newConfigModel.MaxAnonymousLogins.ToString())})});
            #endregion

            CommandUtil.PostXmlResourceAsync("ftpServerManager/config/", doc, delegate(Response response)
            {
                // The cached model takes the new values once the post completes, whatever the
                // response contains, and the response is then handed to the caller.
                configModel.Copy(newConfigModel);

                if (callback != null)
                {
                    callback(response);
                }
            });
        }

        /// <summary>
        /// Get server status from server and save as cache.
        /// </summary>
        /// <param name="callback"></param>
        public void GetServerStatus(Action<ServerStatus> callback)
        {
            Request request = new Request();
            request.AddCommand(new Command("getServerStatus"));
            // The reply's first result must carry a serverStatus param with an isStopped entry.
            // Boolean.Parse accepts "true" or "false" in any letter case and throws on anything
            // else.
            studioContext.PostCommandAsync("ftpServerManager", request, delegate(Response response)
            {
                Param param = response.Results[0].GetParam("serverStatus");
                bool isStopped = Boolean.Parse(param["isStopped"]);
                // This assigns the field directly rather than through the property, so the query
                // does not raise ServerStatusChanged even when the status differs.
                serverStatus = isStopped ? ServerStatus.Stopped : ServerStatus.Started;
                if (callback != null)
                {
                    callback(serverStatus);
                }
            }, true, true);
        }

        /// <summary>
        /// Start server from server.
        /// </summary>
        /// <param name="callback"></param>
        public void StartServer(Action<Response> callback)
        {
            // Set before posting so listeners see the transitional state at once. If the reply has
            // a server error the status stays at Starting, because only the error-free branch
            // overwrites it.
            this.ServerStatus = ServerStatus.Starting;
            Request request = new Request();
            request.AddCommand(new Command("startServer"));
            studioContext.PostCommandAsync("ftpServerManager", request, delegate(Response response)
            {
                if (!CommandUtil.HasServerError(response))
                {
                    Param param = response.Results[0].GetParam("serverStatus");
                    bool isStopped = Boolean.Parse(param["isStopped"]);
                    // A reply with isStopped "true" moves the status to Stopped; any other parsed
                    // value gives Started.
                    this.ServerStatus = isStopped ? ServerStatus.Stopped : ServerStatus.Started;
                }

                if (callback != null)
                {
                    callback(response);
                }
            }, false, false);
        }

        /// <summary>
        /// Stop server from server.
        /// </summary>
        /// <param name="callback"></param>
        public void StopServer(Action<Response> callback)
        {
            // Same flow as StartServer, with Stopping as the transitional state that remains if
            // the reply reports a server error.
            this.ServerStatus = ServerStatus.Stopping;
            Request request = new Request();
            request.AddCommand(new Command("stopServer"));
            studioContext.PostCommandAsync("ftpServerManager", request, delegate(Response response)
            {
                if (!CommandUtil.HasServerError(response))
                {
                    Param param = response.Results[0].GetParam("serverStatus");
                    bool isStopped = Boolean.Parse(param["isStopped"]);
                    this.ServerStatus = isStopped ? ServerStatus.Stopped : ServerStatus.Started;
                }

                if (callback != null)
                {
                    callback(response);
                }
            }, false, false);
        }

        /// <summary>
        /// Restart server from server.
        /// </summary>
        /// <param name="callback"></param>
        public void RestartServer(Action<Response> callback)
        {
            // Restarting is the transitional state, and an error-free reply decides between
            // Stopped and Started as in StartServer.
            this.ServerStatus = ServerStatus.Restarting;
            Request request = new Request();
            request.AddCommand(new Command("restartServer"));
            studioContext.PostCommandAsync("ftpServerManager", request, delegate(Response response)
            {
                if (!CommandUtil.HasServerError(response))
                {
                    Param param = response.Results[0].GetParam("serverStatus");
                    bool isStopped = Boolean.Parse(param["isStopped"]);
                    this.ServerStatus = isStopped ? ServerStatus.Stopped : ServerStatus.Started;
                }

                if (callback != null)
                {
                    callback(response);
                }
            }, false, false);
        }

        #endregion Methods
    }
}
