/*
 * Manages deployed services through callbacks: listing, deploying a repository path under a
 * service name, undeploying, renaming, cloning, and reading script info.
 */
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.Framework.Services;
using System;

namespace Sollador.DataSpider.WebStudio.Services
{
    public interface IServiceService : IService
    {
        void GetServices(Action<Service[]> callback);
        void Deploy(string repositoryPath, string serviceName, Action<string[]> callback);
        void Undeploy(string serviceName, Action<string> callback);
        void Rename(string oldName, string newName, Action<Service> callback);
        void Clone(string baseName, string newName, Action<Service> callback);
        void GetScriptInfos(string serviceName, Action<ScriptInfo[]> callback);
        /// <summary>
        /// The callback gets two VariableInfo arrays for the named script in the named service.
        /// </summary>
        void GetScriptIo(string serviceName, string scriptName, Action<VariableInfo[], VariableInfo[]> callback);
    }
}
