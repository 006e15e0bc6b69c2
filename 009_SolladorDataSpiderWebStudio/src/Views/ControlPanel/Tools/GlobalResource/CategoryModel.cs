/*
 * Builds one category node of the resource selection tree from a Category. Each of the category's
 * module groups is wrapped in a ModuleModel, and only groups that yield at least one resource are
 * kept. Selection notices from below pass through unchanged to the owning
 * ResourceSelectionViewModel. Contains searches the kept modules by module name.
 */
using System.Collections.ObjectModel;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
    public class CategoryModel
    {
        private readonly ResourceSelectionViewModel parentModel;
        private readonly string name;
        private readonly string label;
        private readonly ObservableCollection<ModuleModel> modules = new ObservableCollection<ModuleModel>();

        public CategoryModel(ResourceSelectionViewModel parentModel, Category category)
        {
            this.parentModel = parentModel;
            name = category.Name;
            label = category.DisplayName;
            foreach (ModuleItems moduleItems in category.ModuleItemsList)
            {
                ModuleModel moduleModel = new ModuleModel(this, moduleItems);
                // Modules with zero resources are dropped here, so the parent can in turn drop a
                // category whose Modules ends up empty.
                if(moduleModel.Resources.Count > 0)
                {
                    modules.Add(moduleModel);
                }
            }
        }

        public string Name
        {
            get { return name; }
        }

        public string Label
        {
            get { return label; }
        }

        public ObservableCollection<ModuleModel> Modules
        {
            get { return modules; }
        }

        public void NotifySelectionChanged(ResourceModel item)
        {
            parentModel.NotifySelectionChanged(item);
        }

        public void NotifySelectionCompleted(ResourceModel item)
        {
            parentModel.NotifySelectionCompleted(item);
        }

        /// <summary>
        /// True as soon as any kept module lists moduleName. Modules filtered out for having no
        /// resources are not searched, so their names give false.
        /// </summary>
        public bool Contains(string moduleName)
        {
            foreach (ModuleModel module in Modules)
            {
                if(module.Contains(moduleName)) return true;
            }
            return false;
        }
    }
}
