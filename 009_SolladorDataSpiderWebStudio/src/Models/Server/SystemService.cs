/*
 * Wraps the "systemManager" server service: each public method builds a Request, posts it through
 * StudioContext.PostCommandAsync, and turns the returned Results into model objects handed to the
 * caller's callback. Results are read by position, so a request with several commands expects one
 * result per command in the order they were added. The constructor fetches two server flags in
 * sequence and caches them in fields read by the IsTeamDevelopmentEnabled and IsShowPspEnabled
 * properties. Command builders and parsers for memory, executions, threads and sessions are shared
 * between the single-purpose methods and GetServerDiagnostics, which batches them into one round
 * trip.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Models.Server
{

    public class SystemService : BaseService, ISystemService
    {

        /// <summary>
        /// Mutable input for UpdateWebContainerConfig; its values are sent to the server as
        /// strings, and the caller gets back the configuration the server reports rather than these
        /// values.
        /// </summary>
        public class WebContainerConfigArgs
        {
            public int Port { get; set; }
            public bool IsSslEnabled { get; set; }
            public int SslPort { get; set; }
            public string KeyStorePassword { get; set; }
        }

        /// <summary>
        /// Every request in this class is posted to this service name.
        /// </summary>
        private const string ServiceName = "systemManager";

        /// <summary>
        /// Sent as the "afterMillisec" parameter of the shutdown command, so the request always
        /// carries 1000 regardless of the reboot flag.
        /// </summary>
        private const long DefaultShutdownMillisec = 1000;

        /// <summary>
        /// Both flags stay false until the constructor's requests complete; reading the properties
        /// earlier returns that default.
        /// </summary>
        private bool teamDevelopmentEnabled;
        private bool showPspEnabled;

        /// <summary>
        /// The second request is only sent from inside the first request's callback, so the two run
        /// strictly one after the other. The caller's callback fires only after both fields are
        /// set, and receives the team development flag alone; the PSP flag is available afterwards
        /// through IsShowPspEnabled.
        /// </summary>
        public SystemService(StudioContext studioContext, Action<bool> callback)
            : base(studioContext)
        {
            GetTeamDevelopmentStatus(teamDevelopmentEnabled =>
            {
                // The lambda parameter has the same name as the field, so "this." is needed to
                // store the value in the field.
                this.teamDevelopmentEnabled = teamDevelopmentEnabled;

                GetShowPspStatus(showPspEnabled =>
                {
                    this.showPspEnabled = showPspEnabled;
                    callback(teamDevelopmentEnabled);
                });
            });
        }

        public bool IsTeamDevelopmentEnabled
        {
            get { return teamDevelopmentEnabled; }
        }

        public bool IsShowPspEnabled
        {
            get { return showPspEnabled; }
        }

        public void GetServerInfo(Action<ServerInfo> callback)
        {
            Request request = Request.CreateCommand("getServerInfo").Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                // The host, locale and vmid strings are passed through as they are;
                // availableProcessors must be a decimal integer or int.Parse throws before the
                // callback runs.
                Param param = response.Results[0].GetParam("serverInfo");
                ServerInfo serverInfo = ServerInfo.Create(param["host"])
                    .Locale(param["locale"])
                    .Vmid(param["vmid"])
                    .AvailableProcessors(int.Parse(param["availableProcessors"]))
                    .Info;

                if (callback != null)
                {
                    callback(serverInfo);
                }
            });
        }

        public void GetSystemProperties(Action<SystemProperty[]> callback)
        {
            Request request = Request.CreateCommand("getSystemProperties").Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                // Each property's name comes from its "name" attribute and its value from the
                // element text; with no "property" entries the callback gets an empty array.
                Param param = response.Results[0].GetParam("properties");
                List<SystemProperty> properties = new List<SystemProperty>();
                foreach (Param property in param.GetParams("property"))
                {
                    properties.Add(new SystemProperty(property["name"], property.Text));
                }

                if (callback != null)
                {
                    callback(properties.ToArray());
                }
            });
        }

        public void GetSystemProperty(String name, Action<SystemProperty> callback)
        {
            // The requested name goes out as the "name" parameter, and the returned SystemProperty
            // is built from the server's reply, not from the name passed in.
            Request request = Request.CreateCommand("getSystemProperty").Param("name", name).Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                Param param = response.Results[0].GetParam("property");

                if (callback != null)
                {
                    callback(new SystemProperty(param["name"], param.Text));
                }
            });
        }

        public void GetWebContainerConfig(Action<WebContainerConfig> callback)
        {
            Request request = Request.CreateCommand("getWebContainerConfig").Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                Param param = response.Results[0].GetParam("config");
                // Parsing happens before the null check, so a malformed config still throws even
                // when no callback is given.
                WebContainerConfig config = ToWebContainerConfig(param);

                if (callback != null)
                {
                    callback(config);
                }
            });
        }

        public void UpdateWebContainerConfig(WebContainerConfigArgs args, Action<WebContainerConfig> callback)
        {
            // The four settings follow Param("config") as attributes; booleans are written with
            // bool.ToString, giving "True" or "False", and integers as decimal strings.
            Request request = Request.CreateCommand("updateWebContainerConfig").Param("config")
                .Attr("port", args.Port.ToString())
                .Attr("isSslEnabled", args.IsSslEnabled.ToString())
                .Attr("sslPort", args.SslPort.ToString())
                .Attr("keyStorePassword", args.KeyStorePassword)
                .Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                // The reply is converted the same way as in GetWebContainerConfig, so the callback
                // sees the server's resulting configuration, including any password check message.
                Param param = response.Results[0].GetParam("config");
                WebContainerConfig config = ToWebContainerConfig(param);

                if (callback != null)
                {
                    callback(config);
                }
            });
        }

        public void CleanupTmp(Action<SystemManagerResult> callback)
        {
            Request request = Request.CreateCommand("cleanupTmp").Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                Result result = response.Results[0];

                if (callback != null)
                {
                    // Success requires both that the first result is named after the command and
                    // that its status is exactly "ok"; a status of "error", or a result named
                    // otherwise, yields Failure.
                    callback(result.Name == "cleanupTmp" && result.Status == "ok" ? SystemManagerResult.Success : SystemManagerResult.Failure);
                }
            });
        }

        public void Shutdown(bool reboot, Action<SystemManagerResult> callback)
        {
            // The reboot flag is sent as "True" or "False" alongside the fixed delay; the callback
            // result is decided by the same name-and-status check as in CleanupTmp.
            Request request = Request.CreateCommand("shutdown")
                .Param("afterMillisec", DefaultShutdownMillisec.ToString())
                .Param("reboot", reboot.ToString())
                .Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                Result result = response.Results[0];

                if (callback != null)
                {
                    callback(result.Name == "shutdown" && result.Status == "ok" ? SystemManagerResult.Success : SystemManagerResult.Failure);
                }
            });
        }

        public void GetMemoryInfo(Action<MemoryInfo> callback)
        {
            // The command comes from the shared factory so this request matches the first command
            // GetServerDiagnostics batches.
            Request request = new Request();
            request.AddCommand(CreateGetMemoryInfoCommand());

            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                if (callback != null)
                {
                    callback(ParseMemoryInfo(response.Results[0]));
                }
            });
        }

        public void RunGc(Action callback)
        {
            // The response content is ignored; the callback only signals that the server answered.
            Request request = Request.CreateCommand("runGc").Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void GetMaxExecutionCount(Action<int> callback)
        {
            Request request = Request.CreateCommand("getMaxExecutionCount").Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                // The count is read from the text of the "count" parameter; non-numeric text makes
                // int.Parse throw before the callback is checked.
                int count = int.Parse(response.Results[0].GetParam("count").Text);

                if (callback != null)
                {
                    callback(count);
                }
            });
        }

        public void SetMaxExecutionCount(int count, Action callback)
        {
            // The count is sent as its decimal string, for example 4 becomes "4"; the reply is not
            // inspected.
            Request request = Request.CreateCommand("setMaxExecutionCount").Param("count", count.ToString()).Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void GetExecutionInfos(Action<ExecutionInfo[]> callback)
        {
            Request request = new Request();
            request.AddCommand(CreateGetExecutionInfosCommand());

            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                if (callback != null)
                {
                    callback(ParseExecutionInfos(response.Results[0]));
                }
            });
        }

        public void KillExecution(String id, Action<bool> callback)
        {
            // The callback gets the server's "result" text parsed as a boolean, so text other than
            // a case-insensitive "true" or "false" makes bool.Parse throw.
            Request request = Request.CreateCommand("killExecution").Param("id", id).Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                if (callback != null)
                {
                    callback(bool.Parse(response.Results[0].GetParam("result").Text));
                }
            });
        }

        public void GetSessionId(Action<String> callback)
        {
            // The id is returned as raw text from the "id" parameter, without parsing.
            Request request = Request.CreateCommand("getSessionId").Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                if (callback != null)
                {
                    callback(response.Results[0].GetParam("id").Text);
                }
            });
        }

        public void GetSessionInfos(Action<SessionInfo[]> callback)
        {
            Request request = new Request();
            request.AddCommand(CreateGetSessionInfosCommand());

            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                if (callback != null)
                {
                    callback(ParseSessionInfos(response.Results[0]));
                }
            });
        }

        public void InvalidateSession(String id, Action<bool> callback)
        {
            // Mirrors KillExecution: the id is sent as a parameter and the "result" text is parsed
            // as a boolean for the callback.
            Request request = Request.CreateCommand("invalidateSession").Param("id", id).Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                if (callback != null)
                {
                    callback(bool.Parse(response.Results[0].GetParam("result").Text));
                }
            });
        }

        public void GetThreadCount(Action<int> callback)
        {
            // Uses the shared command factory and parser, the same ones GetServerDiagnostics uses
            // for its third result.
            Request request = new Request();
            request.AddCommand(CreateGetThreadCountCommand());

            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                if (callback != null)
                {
                    callback(ParseThreadCount(response.Results[0]));
                }
            });
        }

        public void GetServerDiagnostics(bool root, Action<ServerDiagnostics> callback)
        {
            // All commands travel in one request, and each parser below reads the result at the
            // index matching its command's add order: memory 0, executions 1, threads 2, sessions
            // 3. Reordering the AddCommand calls without changing the indices would feed results
            // to the wrong parser.
            Request request = new Request();
            request.AddCommand(CreateGetMemoryInfoCommand());
            request.AddCommand(CreateGetExecutionInfosCommand());
            request.AddCommand(CreateGetThreadCountCommand());
            // Session data is requested only when root is true; otherwise no fourth command exists
            // and no fourth result is read.
            if (root)
            {
                request.AddCommand(CreateGetSessionInfosCommand());
            }

            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                // Unlike most methods here, parsing happens inside the null check, so with no
                // callback the response is never parsed.
                if (callback != null)
                {
                    MemoryInfo memoryInfo = ParseMemoryInfo(response.Results[0]);
                    ExecutionInfo[] executionInfos = ParseExecutionInfos(response.Results[1]);
                    int threadCount = ParseThreadCount(response.Results[2]);
                    // When root is false the callback still gets a non-null, empty session array.
                    SessionInfo[] sessionInfos = root ? ParseSessionInfos(response.Results[3]) : new SessionInfo[0];
                    callback(new ServerDiagnostics(memoryInfo, executionInfos, threadCount, sessionInfos));
                }
            });
        }

        public void GetThreadInfo(Action<String> callback)
        {
            Request request = Request.CreateCommand("getThreadInfo").Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                if (callback != null)
                {
                    // The thread information is passed on as the raw text of the "info" parameter.
                    callback(response.Results[0].GetParam("info").Text);
                }
            });
        }

        public void SetTeamDevelopmentEnabled(bool enabled, Action callback)
        {
            // The new flag is sent as "True" or "False"; the cached teamDevelopmentEnabled field
            // is not updated here, so IsTeamDevelopmentEnabled keeps its constructor value.
            Request request = Request.CreateCommand("setTeamDevelopmentEnabled").Param("enabled", enabled.ToString()).Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void SendPingCommand(Action callback)
        {
            // Carries no parameters and ignores the reply; the callback only confirms a round
            // trip.
            Request request = Request.CreateCommand("ping").Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        private void GetTeamDevelopmentStatus(Action<bool> callback)
        {
            Request request = Request.CreateCommand("isTeamDevelopmentEnabled").Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                if (callback != null)
                {
                    // The "isEnabled" text must parse as a boolean or bool.Parse throws inside the
                    // response handler.
                    callback(bool.Parse(response.Results[0].GetParam("isEnabled").Text));
                }
            });
        }

        private void GetShowPspStatus(Action<bool> callback)
        {
            // Same pattern as GetTeamDevelopmentStatus, but for the "isShowPspScriptEnabled"
            // command.
            Request request = Request.CreateCommand("isShowPspScriptEnabled").Request;
            StudioContext.PostCommandAsync(ServiceName, request, response =>
            {
                if (callback != null)
                {
                    callback(bool.Parse(response.Results[0].GetParam("isEnabled").Text));
                }
            });
        }

        private static WebContainerConfig ToWebContainerConfig(Param configParam)
        {
            // Ports must be decimal integers and isSslEnabled a boolean string, or parsing throws;
            // the password and checkPasswordResultMessage attributes are copied as strings.
            WebContainerConfig config = WebContainerConfig.Create()
                .Port(int.Parse(configParam["port"]))
                .IsSslEnabled(bool.Parse(configParam["isSslEnabled"]))
                .SslPort(int.Parse(configParam["sslPort"]))
                .KeyStorePassword(configParam["keyStorePassword"])
                .Message(configParam["checkPasswordResultMessage"])
                .Config;
            return config;
        }

        private static Command CreateGetMemoryInfoCommand()
        {
            return new Command("getMemoryInfo");
        }

        private static MemoryInfo ParseMemoryInfo(Result result)
        {
            Param infoParam = result.GetParam("memoryInfo");
            MemoryInfo.MemoryInfoBuilder builder = MemoryInfo.Builder();
            // Max, total and free are parsed as long, so byte counts above the int range still
            // fit.
            MemoryInfo memoryInfo = builder.Max(long.Parse(infoParam["max"])).Total(long.Parse(infoParam["total"])).Free(long.Parse(infoParam["free"])).Info;
            return memoryInfo;
        }

        private static Command CreateGetExecutionInfosCommand()
        {
            return new Command("getExecutionInfos");
        }

        private static ExecutionInfo[] ParseExecutionInfos(Result result)
        {
            List<ExecutionInfo> executionInfos = new List<ExecutionInfo>();
            // One ExecutionInfo is built per "execution" parameter; startTime is parsed as a long
            // and converted through DateTimeUtil.FromJavaTime, and queueOrder as an int. No
            // entries give an empty array.
            foreach (Param param in result.GetParams("execution"))
            {
                ExecutionInfo.ExecutionInfoBuilder builder = ExecutionInfo.Builder();
                builder
                    .Id(param["id"])
                    .Script(param["script"])
                    .Owner(param["owner"])
                    .Description(param["description"]);
                builder
                    .StartTime(DateTimeUtil.FromJavaTime(long.Parse(param["startTime"])))
                    .QueueOrder(int.Parse(param["queueOrder"]));
                executionInfos.Add(builder.Info);
            }
            return executionInfos.ToArray();
        }

        private static Command CreateGetSessionInfosCommand()
        {
            return new Command("getSessionInfos");
        }

        private static SessionInfo[] ParseSessionInfos(Result result)
        {
            List<SessionInfo> sessionInfos = new List<SessionInfo>();
            // One SessionInfo per "session" parameter; lastUsed goes through the same long parse
            // and FromJavaTime conversion as execution start times.
            foreach (Param param in result.GetParams("session"))
            {
                SessionInfo.SessionInfoBuilder builder = SessionInfo.Builder();
                builder
                    .Id(param["id"])
                    .User(param["user"])
                    .Description(param["description"])
                    .Host(param["host"]);
                builder.LastUsed(DateTimeUtil.FromJavaTime(long.Parse(param["lastUsed"])));

                sessionInfos.Add(builder.Info);
            }
            return sessionInfos.ToArray();
        }

        private static Command CreateGetThreadCountCommand()
        {
            return new Command("getThreadCount");
        }

        private static int ParseThreadCount(Result result)
        {
            // The count is the integer text of the "count" parameter of the given result.
            return int.Parse(result.GetParam("count").Text);
        }

    }

}
