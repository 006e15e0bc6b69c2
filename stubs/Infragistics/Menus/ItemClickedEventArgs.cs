// Stands in for Infragistics' ItemClickedEventArgs: names the menu item that was clicked.
using System;

namespace Infragistics.Controls.Menus
{
    public class ItemClickedEventArgs : EventArgs
    {
        public ItemClickedEventArgs(XamMenuItem item)
        {
            this.Item = item;
        }

        public XamMenuItem Item { get; private set; }
    }
}
