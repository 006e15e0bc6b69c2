// Stands in for Infragistics' XamMenu: a menu bar whose items drop down their submenus.
using System.Windows;
using Infragistics.Controls.Menus.Primitives;

namespace Infragistics.Controls.Menus
{
    public class XamMenu : XamHeaderedItemsControl
    {
        static XamMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamMenu), new FrameworkPropertyMetadata(typeof(XamMenu)));
            // Menus leave the keyboard focus where it is, so commands act on the focused element.
            FocusableProperty.OverrideMetadata(typeof(XamMenu), new FrameworkPropertyMetadata(false));
        }

        internal override void OnItemClicked(XamMenuItem item)
        {
            this.CloseSubmenus(null);
        }
    }
}
