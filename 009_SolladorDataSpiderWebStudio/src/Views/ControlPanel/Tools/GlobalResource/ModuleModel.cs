/*
 * Flattens one ModuleItems group into a single list of ResourceModel entries, taking every
 * resource of every module item in order. Selection notices are relayed up to its CategoryModel,
 * and the label comes straight from the wrapped group.
 */
using System.Collections.ObjectModel;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
    public class ModuleModel
    {
        private readonly CategoryModel category;
        private readonly ModuleItems moduleItems;
        private readonly ObservableCollection<ResourceModel> resources = new ObservableCollection<ResourceModel>();

        public ModuleModel(CategoryModel category, ModuleItems moduleItems)
        {
            this.category = category;
            this.moduleItems = moduleItems;
            // Two items holding two and three resources give five entries, in item order and then
            // resource order.
            foreach (ModuleItem item in moduleItems.ModuleItemList)
            {
                foreach (ResourceMetaData resource in item.ResourceList)
                {
                    resources.Add(new ResourceModel(resource)); 
                }
            }
        }

        public string Label
        {
            get { return moduleItems.Label; }
        }

        public ObservableCollection<ResourceModel> Resources
        {
            get { return resources; }
        }

        public void NotifySelectionChanged(ResourceModel item)
        {
            category.NotifySelectionChanged(item);
        }

        public void NotifySelectionCompleted(ResourceModel item)
        {
            category.NotifySelectionCompleted(item);
        }

        /// <summary>
        /// Matches against every module item in the group, including items that contribute no
        /// resources; the test is exact, case-sensitive string equality.
        /// </summary>
        public bool Contains(string moduleName)
        {
            foreach (ModuleItem moduleItem in moduleItems.ModuleItemList)
            {
                if(moduleItem.Name == moduleName) return true;
            }
            return false;
        }
    }
}
