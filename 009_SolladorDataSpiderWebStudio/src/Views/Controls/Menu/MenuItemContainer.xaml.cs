/*
 * A menu item whose IsEnabled follows its view model's IsEnabledChanged event. Dispose detaches
 * the handler and drops the view model reference.
 */
using Infragistics.Controls.Menus;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Menu
{
    public class MenuItemContainer : XamMenuItem, System.IDisposable
    {
        MenuItemContainerViewModel context;

        public MenuItemContainer(MenuItemContainerViewModel context)
        {
            this.context = context;
            // This subscription keeps the item reachable from the view model until Dispose removes
            // it.
            this.context.IsEnabledChanged += OnEnabledChanged;
        }

        public void Dispose()
        {
            context.IsEnabledChanged -= OnEnabledChanged;
            context = null;
        }

        void OnEnabledChanged(object s, EventArgs<bool> e)
        {
            IsEnabled = e.Arg;
        }
    }
}
