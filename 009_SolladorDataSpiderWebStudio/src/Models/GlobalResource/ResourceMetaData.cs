/*
 * Read-only record of one resource: module and resource names with their display labels, plus two
 * flags for pool support and global-resource status. GetResourceMetaData builds one from a
 * "resource" response param. CategoryUtil builds one per resource param, with the module name and
 * label copied from the enclosing ModuleItem.
 */
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Models.GlobalResource
{
    public class ResourceMetaData
    {
        private readonly string moduleName;
        private readonly string moduleLabel;
        private readonly string resourceName;
        private readonly string resourceLabel;
        private readonly bool poolSupported;
        private readonly bool globalResource;
        
        public ResourceMetaData(
            string moduleName,
            string moduleLabel,
            string resourceName,
            string resourceLabel,
            bool poolSupported,
            bool globalResource)
        {
            this.moduleName = moduleName;
            this.moduleLabel = moduleLabel;
            this.resourceName = resourceName;
            this.resourceLabel = resourceLabel;
            this.poolSupported = poolSupported;
            this.globalResource = globalResource;
        }
        
        public string ModuleName
        {
            get { return moduleName; }
        }
        
        public string ModuleLabel
        {
            get { return moduleLabel; }
        }

        public string ResourceName
        {
            get { return resourceName; }
        }

        public string ResourceLabel
        {
            get { return resourceLabel; }
        }

        /// <summary>
        /// Comes from the poolSupported attribute through bool.Parse when the service builds the
        /// object.
        /// </summary>
        public bool IsPoolSupported
        {
            get { return poolSupported; }
        }

        public bool IsGlobalResource
        {
            get { return globalResource; }
        }
    }
}
