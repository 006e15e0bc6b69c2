/*
 * Drives the resource selection step: it builds the category tree from the service's categories
 * and records the resource the user picks. Selection notices travel up from ModuleModel through
 * CategoryModel to here. The chosen item's metadata is written into the shared GlobalResourceInfo
 * before the matching event is raised.
 */
using System;
using System.Collections.ObjectModel;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
    public class ResourceSelectionViewModel : StudioBaseViewModel  
    {
        public event EventHandler SelectionChanged = delegate { };
        public event EventHandler SelectionCompleted = delegate { };

        private readonly IGlobalResourceService globalResourceService;
        private readonly ObservableCollection<CategoryModel> categories = new ObservableCollection<CategoryModel>();
        private readonly GlobalResourceInfo info;
        
        private ResourceModel selectedItem;

        public ResourceSelectionViewModel(StudioContext context, GlobalResourceInfo info) : base(context)
        {
            globalResourceService = context.GetService<IGlobalResourceService>();
            this.info = info;
            // Categories left with no modules are skipped, so every shown category holds at least
            // one resource.
            foreach (Category category in globalResourceService.Categories)
            {
                CategoryModel categoryModel = new CategoryModel(this, category);
                if(categoryModel.Modules.Count > 0)
                {
                    categories.Add(categoryModel);
                }
            }
        }

        public ObservableCollection<CategoryModel> Categories
        {
            get { return categories; }
        }

        public ResourceModel SelectedItem
        {
            get { return selectedItem; }
        }

        public void NotifySelectionChanged(ResourceModel item)
        {
            // State is updated before the event, so handlers see the new SelectedItem and
            // metadata.
            OnResourceSelected(item);
            SelectionChanged(this, EventArgs.Empty);
        }

        public void NotifySelectionCompleted(ResourceModel item)
        {
            OnResourceSelected(item);
            SelectionCompleted(this, EventArgs.Empty);
        }

        /// <summary>
        /// item must be non-null, since its metadata is copied into info.MetaData; both notify
        /// paths share this step.
        /// </summary>
        private void OnResourceSelected(ResourceModel item)
        {
            selectedItem = item;
            info.MetaData = selectedItem.MetaData;
        }
    }
}
