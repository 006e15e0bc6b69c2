/*
 * Server administration through callbacks: server info and system properties, web container
 * settings, temp cleanup, shutdown or reboot, memory and GC, execution limits, running executions,
 * sessions, threads and diagnostics. Two flags are synchronous properties, and
 * SetTeamDevelopmentEnabled sits beside IsTeamDevelopmentEnabled.
 */
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.Framework.Services;
using System;

namespace Sollador.DataSpider.WebStudio.Services
{

    public interface ISystemService : IService
    {
        bool IsTeamDevelopmentEnabled { get; }
        bool IsShowPspEnabled { get; }

        void GetServerInfo(Action<ServerInfo> callback);
        void GetSystemProperties(Action<SystemProperty[]> callback);
        void GetSystemProperty(string name, Action<SystemProperty> callback);

        void GetWebContainerConfig(Action<WebContainerConfig> callback);
        void UpdateWebContainerConfig(Models.Server.SystemService.WebContainerConfigArgs args, Action<WebContainerConfig> callback);
        /// <summary>
        /// CleanupTmp and Shutdown report a SystemManagerResult, whose default value is Success.
        /// </summary>
        void CleanupTmp(Action<SystemManagerResult> callback);
        void Shutdown(bool reboot, Action<SystemManagerResult> callback);
        void GetMemoryInfo(Action<MemoryInfo> callback);
        void RunGc(Action callback);
        void GetMaxExecutionCount(Action<int> callback);
        void SetMaxExecutionCount(int count, Action callback);

        void GetExecutionInfos(Action<ExecutionInfo[]> callback);
        /// <summary>
        /// KillExecution and InvalidateSession both take a string id and report a bool.
        /// </summary>
        void KillExecution(string id, Action<bool> callback);

        void GetSessionId(Action<string> callback);
        void GetSessionInfos(Action<SessionInfo[]> callback);
        void InvalidateSession(string id, Action<bool> callback);

        void GetThreadCount(Action<int> callback);

        void GetServerDiagnostics(bool root, Action<ServerDiagnostics> callback);

        /// <summary>
        /// Thread info arrives as a single string, while GetThreadCount returns a number.
        /// </summary>
        void GetThreadInfo(Action<string> callback);

        void SetTeamDevelopmentEnabled(bool enabled, Action callback);
        void SendPingCommand(Action callback);
    }
}
