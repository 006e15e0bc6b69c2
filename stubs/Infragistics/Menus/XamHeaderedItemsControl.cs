// Stands in for Infragistics' XamHeaderedItemsControl: the base of the menus and their items. Items
// that are not menu elements themselves are shown in a XamMenuItem.
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Menus.Primitives
{
    public class XamHeaderedItemsControl : HeaderedItemsControl
    {
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is XamMenuItem || item is XamMenuSeparator;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new XamMenuItem();
        }

        /// <summary>The menu or item whose Items hold this element, or null.</summary>
        internal XamHeaderedItemsControl ParentItemsControl
        {
            get { return ItemsControl.ItemsControlFromItemContainer(this) as XamHeaderedItemsControl; }
        }

        /// <summary>Closes the open submenus of the items.</summary>
        internal void CloseSubmenus(XamMenuItem except)
        {
            for (int i = 0; i < this.Items.Count; i++)
            {
                XamMenuItem item = this.ItemContainerGenerator.ContainerFromIndex(i) as XamMenuItem;
                if (item != null && item != except)
                    item.IsSubmenuOpen = false;
            }
        }

        /// <summary>Called when an item below this one was clicked: the menus raise ItemClicked and close.</summary>
        internal virtual void OnItemClicked(XamMenuItem item)
        {
            XamHeaderedItemsControl parent = this.ParentItemsControl;
            if (parent != null)
                parent.OnItemClicked(item);
        }
    }
}
