/*
 * Holds a labelled group of ModuleItem objects, the level of the category tree between Category
 * and ModuleItem.
 */
using System.Collections.Generic;

using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Models.GlobalResource
{
    public class ModuleItems 
    {
        private readonly string label;
        private readonly List<ModuleItem> moduleList = new List<ModuleItem>();
        
        public ModuleItems(string label)
        {
            this.label = label;
        }

        public string Label
        {
            get { return label; }
        }

        /// <summary>
        /// Exposes the live list, not a copy.
        /// </summary>
        public List<ModuleItem> ModuleItemList
        {
            get { return moduleList; }
        }
        
        public void AddModuleItem(ModuleItem module)
        {
            moduleList.Add(module);
        }
    }
}
