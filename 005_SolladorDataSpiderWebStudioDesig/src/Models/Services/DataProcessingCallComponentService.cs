/*
 * Answers whether a module operation supports input or output PSP by reading a boolean attribute
 * from operation metadata fetched from the designer server. Each lookup first checks an in-memory
 * cache grouped by module name. Only on a miss does it send a synchronous
 * "getOperationInfoHandler" command, copy the returned attributes into a new OperationInfo and
 * register it. The async variants run the same synchronous lookup on an executor thread and hand
 * the result back on the main thread. Cache reads and writes go through one lock, but the server
 * call itself runs outside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
    /// <summary>
    /// 모듈의 오퍼레이션 정보를 서버에서 조회하고 캐시하는 서비스이다.
    /// </summary>
    public class DataProcessingCallComponentService : DesignerBaseService, IDataProcessingCallComponentService
    {
        /// <summary>
        /// Guards moduleInfos and the operation lists inside it; both GetCachedOperation and
        /// RegisterOperationCache take it.
        /// </summary>
        private readonly object mutex = new object();

        /// <summary>
        /// Cache keyed by module name; each entry holds the operations already fetched for that
        /// module.
        /// </summary>
        private readonly Dictionary<string, ModuleInfo> moduleInfos = new Dictionary<string, ModuleInfo>();

        public DataProcessingCallComponentService(DesignerContext context)
            : base(context)
        {
        }

        /// <see cref="IDataProcessingCallComponentService.IsInputPspSupportedAsync"/>
        public void IsInputPspSupportedAsync(string moduleName, string operationName, Action<bool> callback)
        {
            // The blocking server round trip happens on the executor thread, so the caller returns
            // at once.
            ExecutorFactory.Get().BeginInvoke(delegate
                                              {
                                                  bool result = IsInputPspSupportedSync(moduleName, operationName);

                                                  // With a null callback the lookup still runs and
                                                  // fills the cache, but no result is delivered.
                                                  if (callback != null)
                                                  {
                                                      // The result is marshalled to the main thread, so
                                                      // callers may touch UI state inside the callback.
                                                      ThreadUtil.InvokeInMainThread(delegate { callback(result); });
                                                  }
                                              }, null);
        }

        /// <see cref="IDataProcessingCallComponentService.IsOutputPspSupportedAsync"/>
        public void IsOutputPspSupportedAsync(string moduleName, string operationName, Action<bool> callback)
        {
            ExecutorFactory.Get().BeginInvoke(delegate
                                              {
                                                  bool result = IsOutputPspSupportedSync(moduleName, operationName);

                                                  if (callback != null)
                                                  {
                                                      ThreadUtil.InvokeInMainThread(delegate { callback(result); });
                                                  }
                                              }, null);
        }

        /// <see cref="IDataProcessingCallComponentService.IsInputPspSupportedSync"/>
        public bool IsInputPspSupportedSync(string moduleName, string operationName)
        {
            // The attribute text goes through bool.Parse, so a missing key throws
            // KeyNotFoundException, and a value other than "true" or "false" (in any case) throws
            // FormatException.
            return bool.Parse(GetOperationInfo(moduleName, operationName).Attributes["operation.supports.input.psp"]);
        }

        /// <see cref="IDataProcessingCallComponentService.IsOutputPspSupportedSync"/>
        public bool IsOutputPspSupportedSync(string moduleName, string operationName)
        {
            return bool.Parse(GetOperationInfo(moduleName, operationName).Attributes["operation.supports.output.psp"]);
        }

        private OperationInfo GetOperationInfo(string moduleName, string operationName)
        {
            OperationInfo operationInfo = GetCachedOperation(moduleName, operationName);
            if (operationInfo != null)
            {
                return operationInfo;
            }
            // On a cache miss a fresh OperationInfo is filled from the server's reply; nothing is
            // cached if the request or the reply handling throws before registration.
            operationInfo = new OperationInfo(operationName);
            Request request = Request.CreateCommand("getOperationInfoHandler")
                                     .Param("moduleName", moduleName)
                                     .Param("operationName", operationName)
                                     .Request;
            Response response = StudioContext.PostCommandSync("designerService", request, true, true);
            // Only the first result's "operationInfo" parameter is read.
            Param operationInfoMap = response.Results[0].GetParam("operationInfo");

            foreach (string operationMetaKey in operationInfoMap.GetAttributeNames())
            {
                // If an attribute name comes back more than once, the first value is kept.
                if (!operationInfo.Attributes.ContainsKey(operationMetaKey))
                {
                    operationInfo.Attributes.Add(operationMetaKey, operationInfoMap[operationMetaKey]);
                }
            }
            // Registers the filled entry so that later calls for the same module and operation
            // skip the server.
            RegisterOperationCache(moduleName, operationInfo);

            return operationInfo;
        }

        private OperationInfo GetCachedOperation(string moduleName, string operationName)
        {
            lock (mutex)
            {
                if (!moduleInfos.ContainsKey(moduleName))
                {
                    return null;
                }
                ModuleInfo moduleInfo = moduleInfos[moduleName];

                // Operations within a module are searched linearly by exact, case-sensitive name,
                // and the first match is returned; null means not cached.
                return moduleInfo.OperationInfos.FirstOrDefault(operationInfo => operationInfo.OperationName == operationName);
            }
        }

        private void RegisterOperationCache(string moduleName, OperationInfo operationInfo)
        {
            ModuleInfo moduleInfo;
            lock (mutex)
            {
                // Creates the module bucket the first time an operation of that module is
                // registered.
                if (!moduleInfos.ContainsKey(moduleName))
                {
                    moduleInfos.Add(moduleName, new ModuleInfo(moduleName));
                }
                moduleInfo = moduleInfos[moduleName];
                moduleInfo.OperationInfos.Add(operationInfo);
            }
        }

        /// <summary>
        /// Cache entry for one module: its name and the OperationInfo objects fetched for it so
        /// far.
        /// </summary>
        internal class ModuleInfo
        {
            internal ModuleInfo(string moduleName)
            {
                ModuleName = moduleName;
                OperationInfos = new List<OperationInfo>();
            }

            internal string ModuleName { get; private set; }
            internal List<OperationInfo> OperationInfos { get; private set; }
        }

        /// <summary>
        /// Metadata for one operation: its name and the string attributes returned by the server,
        /// such as the PSP support flags.
        /// </summary>
        internal class OperationInfo
        {
            internal OperationInfo(string operationName)
            {
                OperationName = operationName;
                Attributes = new Dictionary<string, string>();
            }

            internal string OperationName { get; private set; }
            internal Dictionary<string, string> Attributes { get; private set; }
            internal bool Loading { get; set; }
        }
    }
}
