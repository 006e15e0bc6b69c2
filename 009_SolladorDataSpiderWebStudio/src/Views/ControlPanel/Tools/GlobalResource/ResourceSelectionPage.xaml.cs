/*
 * First wizard page, where the user picks a resource from category and module tabs.
 * ResourceSelectionViewModel holds the selection. Next is enabled only while an item is selected,
 * and the view model's SelectionCompleted event moves straight to the next page. When a module
 * name is given, the page selects the category tab that contains it once loaded, and then the
 * matching module tab inside that category.
 */
using System;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
	public partial class ResourceSelectionPage : WizardDialogPage
	{
		private readonly ResourceSelectionViewModel viewModel;

		/// <summary>
		/// With no module name, OpenTab returns at once and no tab is preselected.
		/// </summary>
		public ResourceSelectionPage(GlobalResourceInfo info)
            : this(info, null)
        {
        }

        public ResourceSelectionPage(GlobalResourceInfo info, string moduleName)
		{
			InitializeComponent();
            
			viewModel = new ResourceSelectionViewModel(Studio.StudioContext, info);
			viewModel.SelectionChanged += OnSelectionChanged;
			viewModel.SelectionCompleted += OnSelectionCompleted;

			DataContext = viewModel;

            // Waits for Loaded before searching, so the tab controls are in place.
            Loaded += delegate
            {
                OpenTab(moduleName);
            };
		}

		public override void InitButtons()
		{
			// Back and Finish are always off on this page, Cancel is always on, and Next follows
			// the selection.
			IsBackEnabled = false;
			IsFinishEnabled = false;

			IsCancelEnabled = true;
			SetIsNextEnabled();
		}

        private void OpenTab(string moduleName)
        {
            // A null or empty name leaves the default tab selection.
            if (string.IsNullOrEmpty(moduleName))
                return;

            TabItem tab = null;
            foreach (TabItem item in CategoriesTabControl.Items)
            {
                // Each category tab's DataContext must be a CategoryModel, and the first category
                // that contains the module wins.
                CategoryModel category = (CategoryModel)item.DataContext;
                if (category.Contains(moduleName))
                {
                    tab = item;
                    break;
                }
            }
            
            if (tab == null)
                return;

            // Selection is queued on the Dispatcher. The module tabs are read from the category
            // tab's content only inside this callback, after the tab has been selected.
            Dispatcher.BeginInvoke(() =>
            {
                tab.IsSelected = true;
                CategoriesTabControl.ScrollTo(tab);

                // The cast assumes every category tab hosts a ModuleTabPanel.
                ModuleTabPanel panel = (ModuleTabPanel)tab.Content;
                OpenModuleTab(panel.ModuleTabControl, moduleName);
            });
        }

        private void OpenModuleTab(ScrollableTabControl moduleTabControl, string moduleName)
        {
            if (string.IsNullOrEmpty(moduleName))
                return;

            TabItem tab = null;
            foreach (TabItem item in moduleTabControl.Items)
            {
                // Each module tab must hold a ResourceListPanel whose DataContext is a
                // ModuleModel, and the first one that contains the name is chosen.
                ResourceListPanel panel = (ResourceListPanel)item.Content;
                ModuleModel module = (ModuleModel)panel.DataContext;
                if (module.Contains(moduleName))
                {
                    tab = item;
                    break;
                }
            }

            if (tab == null)
                return;

            // Selecting and scrolling are also queued, so they run after the category tab change
            // has been handled.
            Dispatcher.BeginInvoke(() =>
            {
                tab.IsSelected = true;
                moduleTabControl.ScrollTo(tab);
            });
        }

		private void SetIsNextEnabled()
		{
			// A null selection disables Next.
			IsNextEnabled = viewModel.SelectedItem != null;
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			SetIsNextEnabled();
		}

		private void OnSelectionCompleted(object sender, EventArgs e)
		{
			Next();
		}
	}
}
