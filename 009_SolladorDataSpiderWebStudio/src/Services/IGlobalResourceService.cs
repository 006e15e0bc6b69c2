/*
 * Global resource management through callbacks: listing resources and their names, reading
 * metadata and configuration, saving and deleting, restarting pools, and reading or updating
 * security info. Categories is a synchronous property, and InitCategories is the only other
 * category member.
 */
using System;

using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Common;
using Sollador.DataSpider.Framework.Services;

namespace Sollador.DataSpider.WebStudio.Services
{
    public interface IGlobalResourceService : IService
    {
        Category[] Categories { get; }

        void InitCategories(Action callback);
        void GetGlobalResourceList(Action<GlobalResource[]> callback);
        void GetResourceMetaData(string moduleName, string resourceName, Action<ResourceMetaData> callback);
        void GetGlobalResourceNames(Action<string[]> callback);

        /// <summary>
        /// Takes a GlobalResourceConfig and passes a GlobalResourceConfig back through the
        /// callback.
        /// </summary>
        void LoadResourceConfig(GlobalResourceConfig config, Action<GlobalResourceConfig> callback);
        void SaveResourceConfig(ResourceUpdateArgs args, Action callback);
        void DeleteGlobalResources(GlobalResource[] resources, Action callback);
        /// <summary>
        /// Security info and write access are looked up by a resource name plus a type string.
        /// </summary>
        void GetSecurityInfo(string name, string type, Action<SecurityInfo> callback);
        void UpdateSecurityInfo(string name, string type, SecurityInfo securityInfo, Action callback);
        /// <summary>
        /// RestartPool and DeleteGlobalResources both act on an array of resources in one call.
        /// </summary>
        void RestartPool(GlobalResource[] resources, Action callback);
        void CanWrite(string name, string type, Action<bool> callback);
    }
}
