/*
 * Client for the studio's "serviceManager" endpoint. Each public method builds a Request holding
 * one named Command with its parameters and posts it through StudioContext.PostCommandAsync. A
 * response lambda reads the first result, turns its Param entries into services, script infos,
 * variable lists or names, and hands them to the caller's callback. No value is returned directly
 * and no state is kept between calls; ToService is the shared conversion from a service Param.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Views;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Models.Project;

namespace Sollador.DataSpider.WebStudio.Models.Service
{
    public class ServiceService : BaseService, IServiceService
    {
        public ServiceService(StudioContext studioContext)
            : base(studioContext)
        {
        }

        #region IServiceService ????

        #region getServices()
        /// <summary>
        /// Each "service" entry of the reply becomes one Service through ToService; a reply without
        /// such entries gives an empty array.
        /// </summary>
        public void GetServices(Action<Services.Service[]> callback)
        {
            Request request = new Request();
            request.AddCommand(new Command("getServices"));
            StudioContext.PostCommandAsync("serviceManager", request, response =>
            {
                // The response is parsed only when a callback was given.
                if (callback != null)
                {
                    Result result = response.Results[0];
                    List<Services.Service> services = new List<Services.Service>();
                    foreach (Param serviceParam in result.GetParams("service"))
                        services.Add(ToService(serviceParam));
                    callback(services.ToArray());
                }
            }, true, true);
        }
        #endregion

        #region deploy()
        /// <summary>
        /// The callback receives the names of scripts the reply lists as failed; an empty array
        /// means it listed none.
        /// </summary>
        public void Deploy(string repositoryPath, string serviceName, Action<string[]> callback)
        {
            Command command = new Command("deploy");
            command.AddParam(new Param("serviceName")
                { Text = serviceName });
            command.AddParam(new Param("repositoryPath")
                { Text = repositoryPath });

            Request request = new Request();
            request.AddCommand(command);
            StudioContext.PostCommandAsync("serviceManager", request, response =>
            {
                if (callback != null)
                {
                    Result result = response.Results[0];
                    List<string> failedScriptnames = new List<string>();
                    foreach (Param param in result.GetParams("failedScript"))
                        failedScriptnames.Add(param["name"]);
                    callback(failedScriptnames.ToArray());
                }
            }, true, true);
        }
        #endregion

        #region undeploy()
        /// <summary>
        /// The callback receives the name from the reply's "removed" entry.
        /// </summary>
        public void Undeploy(string serviceName, Action<string> callback)
        {
            Command command = new Command("undeploy");
            command.AddParam(new Param("name")
                { Text = serviceName });

            Request request = new Request();
            request.AddCommand(command);
            StudioContext.PostCommandAsync("serviceManager", request, response =>
            {
                if (callback != null)
                {
                    Result result = response.Results[0];
                    callback(result.GetParam("removed")["name"]);
                }
            }, true, true);
        }
        #endregion

        #region rename()
        /// <summary>
        /// The callback receives the renamed service, rebuilt from the reply's "service" entry.
        /// </summary>
        public void Rename(string oldName, string newName, Action<Services.Service> callback)
        {
            Command command = new Command("rename");
            command.AddParam(new Param("oldName")
                { Text = oldName });
            command.AddParam(new Param("newName")
                { Text = newName });

            Request request = new Request();
            request.AddCommand(command);
            StudioContext.PostCommandAsync("serviceManager", request, response =>
            {
                if (callback != null)
                {
                    Result result = response.Results[0];
                    callback(ToService(result.GetParam("service")));
                }
            }, true, true);
        }
        #endregion

        #region clone()
        /// <summary>
        /// Reply handling matches Rename; baseName names the service to copy and newName the copy.
        /// </summary>
        public void Clone(string baseName, string newName, Action<Services.Service> callback)
        {
            Command command = new Command("clone");
            command.AddParam(new Param("baseName")
                            { Text = baseName });
            command.AddParam(new Param("newName")
                            { Text = newName });

            Request request = new Request();
            request.AddCommand(command);
            StudioContext.PostCommandAsync("serviceManager", request, response =>
            {
                if (callback != null)
                {
                    Result result = response.Results[0];
                    callback(ToService(result.GetParam("service")));
                }
            }, true, true);
        }
        #endregion

        #region getScriptInfos()
        /// <summary>
        /// Unlike the methods above, the reply is parsed even when no callback was given.
        /// </summary>
        public void GetScriptInfos(string serviceName, Action<ScriptInfo[]> callback)
        {
            Request request = Request.CreateCommand("getScriptInfos")
                                .Param("serviceName", serviceName)
                                .Request;
            StudioContext.PostCommandAsync("serviceManager", request, response =>
            {
                List<ScriptInfo> scriptInfoList = new List<ScriptInfo>();
                // Each "scriptInfo" entry gives name, version and modified text, assembled with
                // ScriptInfo's fluent builder and taken from its Info property.
                foreach (Param scriptInfoParam in response.Results[0].GetParams("scriptInfo"))
                    scriptInfoList.Add(

                        ScriptInfo
                        .Create()
                        .Name(scriptInfoParam["name"])
                        .Version(scriptInfoParam["version"])
                        .Modified(scriptInfoParam["modified"])
                        .Info      
                    

                        );
                if (callback != null)
                    callback(scriptInfoList.ToArray());
            }, true, true);
        }
        #endregion

        #region getScriptIo()
        /// <summary>
        /// The callback receives the input variables first and the output variables second, each
        /// with its name and a type converted by IoTypeHelper.FromTypeString.
        /// </summary>
        public void GetScriptIo(string serviceName, string scriptName, Action<VariableInfo[], VariableInfo[]> callback)
        {
            Request request = Request.CreateCommand("getScriptIo")
                                .Param("serviceName", serviceName)
                                .Param("scriptName", scriptName)
                                .Request;
            StudioContext.PostCommandAsync("serviceManager", request, response =>
            {
                // 入力変数
                Param inputParam = response.Results[0].GetParam("inputVariables");
                var inList = new List<VariableInfo>();
                foreach (Param variableParam in inputParam.GetParams("variable"))
                {
                    inList.Add(new VariableInfo(
                                     variableParam["name"],
                                     IoTypeHelper.FromTypeString(variableParam["type"])));
                }

                // 出力変数
                Param outputParam = response.Results[0].GetParam("outputVariables");
                var outList = new List<VariableInfo>();
                foreach (Param variableParam in outputParam.GetParams("variable"))
                {
                    outList.Add(new VariableInfo(
                                     variableParam["name"],
                                     IoTypeHelper.FromTypeString(variableParam["type"])));
                }

                if (callback != null)
                    callback(inList.ToArray(), outList.ToArray());
            }, true, true);
        }
        #endregion

        /// <summary>Paramからサービスをつくる。</summary>
        private static Services.Service ToService(Param serviceParam)
        {
            // Int64.Parse throws when "registered" is not a whole number; the exception leaves the
            // response handler and the caller's callback is not run.
            return Services.Service.Create(serviceParam["name"])
                                    .Owner(serviceParam["owner"])
                                    .Project(serviceParam["project"])
                                    .Version(serviceParam["version"])
                                    .Registered(Int64.Parse(serviceParam["registered"]))
                                    .JarFilePath(serviceParam["jarFilePath"])
                                    .ToService();
        }
        #endregion
    }
}
