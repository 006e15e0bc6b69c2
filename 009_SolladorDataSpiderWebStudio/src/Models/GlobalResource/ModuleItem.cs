/*
 * Groups the resource metadata of one module under its name and label; CategoryUtil creates each
 * instance and adds one ResourceMetaData per resource param.
 */
using System.Collections.Generic;

using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Models.GlobalResource
{
    public class ModuleItem 
    {
        private readonly string name;
        private readonly string label;
        private readonly List<ResourceMetaData> resourceList = new List<ResourceMetaData> ();
        
        public ModuleItem(string name, string label)
        {
            this.name = name;
            this.label = label;
        }
        
        public string Name
        {
            get { return name; }
        }
        
        public string Label
        {
            get { return label; }
        }
        
        /// <summary>
        /// Returns the live list, so changes made through it alter this item; readonly only stops
        /// the reference from being replaced.
        /// </summary>
        public List<ResourceMetaData> ResourceList
        {
            get { return resourceList; }
        }
        
        public void AddResource(ResourceMetaData resource)
        {
            resourceList.Add(resource);
        }
    }
}
