/*
 * Wraps one ResourceMetaData for display in the selection list, exposing its names, labels and
 * pool support and deriving an icon path from the module and resource names.
 */
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalResource;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
    public class ResourceModel
    {
        private readonly ResourceMetaData resource;
        
        public ResourceModel(ResourceMetaData resource)
        {
            this.resource = resource;
        }

        /// <summary>
        /// With module name m and resource name r this gives /globalResourceManager/image/m/r/icon;
        /// the names are inserted as they are.
        /// </summary>
        public string ImageUri
        {
            get
            {
                return "/globalResourceManager/image/"
                    + ModuleName + "/"
                    + ResourceName + "/"
                    + "icon";
            }
        }

        public string ModuleName
        {
            get { return resource.ModuleName; }
        }

        public string ModuleLabel
        {
            get { return resource.ModuleLabel; }
        }
        
        public string ResourceName
        {
            get { return resource.ResourceName; }
        }

        public string ResourceLabel
        {
            get { return resource.ResourceLabel; }
        }

        public bool IsPoolSupported
        {
            get { return resource.IsPoolSupported; }
        }

        /// <summary>
        /// Hands the wrapped metadata back unchanged; selection stores it in
        /// GlobalResourceInfo.MetaData.
        /// </summary>
        public ResourceMetaData MetaData
        {
            get { return resource; }
        }
    }
}
