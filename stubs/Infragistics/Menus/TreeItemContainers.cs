// Part of the stand-in for Infragistics' XamTree: makes one XamTreeItem for each item of a tree or
// tree item as soon as the items change (not at layout time), and shows them in the owner's
// PART_ItemsHost panel.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Menus
{
    internal sealed class TreeItemContainers
    {
        private readonly ItemsControl _owner;
        private readonly List<XamTreeItem> _containers = new List<XamTreeItem>();
        private Panel _host;

        internal TreeItemContainers(ItemsControl owner)
        {
            this._owner = owner;
            this.Items = new ReadOnlyCollection<XamTreeItem>(this._containers);
        }

        internal ReadOnlyCollection<XamTreeItem> Items { get; private set; }

        internal void SetHost(Panel host)
        {
            if (this._host != null)
                this._host.Children.Clear();
            this._host = host;
            this.FillHost();
        }

        /// <summary>Makes the containers match the owner's items, keeping those of items still there.</summary>
        internal void Sync(XamTree tree, object look)
        {
            Dictionary<object, XamTreeItem> old = new Dictionary<object, XamTreeItem>();
            foreach (XamTreeItem c in this._containers)
            {
                object key = c.Item ?? c;
                if (!old.ContainsKey(key))
                    old.Add(key, c);
            }
            this._containers.Clear();
            foreach (object item in this._owner.Items)
            {
                XamTreeItem container;
                if (item != null && old.TryGetValue(item, out container))
                    old.Remove(item);
                else
                    container = item as XamTreeItem ?? new XamTreeItem();
                container.Attach(tree, item is XamTreeItem ? null : item, look);
                this._containers.Add(container);
            }
            foreach (XamTreeItem removed in old.Values)
                removed.Detach();
            this.FillHost();
        }

        /// <summary>Gives the containers a new look.</summary>
        internal void ApplyLook(object look)
        {
            foreach (XamTreeItem c in this._containers)
                if (c.Item != null)
                    c.ApplyLook(look);
        }

        private void FillHost()
        {
            if (this._host == null)
                return;
            this._host.Children.Clear();
            foreach (XamTreeItem c in this._containers)
                this._host.Children.Add(c);
        }
    }
}
