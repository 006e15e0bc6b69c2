// Stands in for Infragistics' XamDataTree: a tree of XamDataTreeNodes for its ItemsSource and the
// items' child collections, shown as its GlobalNodeLayouts say; a click makes a node active and
// selected, and ActiveNodeChanged and SelectedNodesCollectionChanged report it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Menus
{
    [TemplatePart(Name = "PART_ItemsHost", Type = typeof(Panel))]
    public class XamDataTree : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(XamDataTree), new PropertyMetadata(null, (d, e) => ((XamDataTree)d).OnItemsSourceChanged((IEnumerable)e.OldValue, (IEnumerable)e.NewValue)));

        private readonly ObservableCollection<XamDataTreeNode> _nodes = new ObservableCollection<XamDataTreeNode>();
        private Panel _host;
        private XamDataTreeNode _activeNode;
        private bool _syncingSelection;

        static XamDataTree()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamDataTree), new FrameworkPropertyMetadata(typeof(XamDataTree)));
        }

        public XamDataTree()
        {
            this.Nodes = new XamDataTreeNodesCollection(this._nodes);
            this.GlobalNodeLayouts = new NodeLayoutCollection();
            this.SelectionSettings = new TreeSelectionSettings();
            this.SelectionSettings.SelectedNodes.CollectionChanged += this.OnSelectedNodesChanged;
        }

        public event EventHandler<ActiveNodeChangedEventArgs> ActiveNodeChanged;

        public event EventHandler<NodeSelectionEventArgs> SelectedNodesCollectionChanged;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public NodeLayoutCollection GlobalNodeLayouts { get; }

        public TreeSelectionSettings SelectionSettings { get; private set; }

        /// <summary>The nodes of the top-level items.</summary>
        public XamDataTreeNodesCollection Nodes { get; }

        public XamDataTreeNode ActiveNode
        {
            get { return this._activeNode; }
            set
            {
                if (this._activeNode == value)
                    return;
                XamDataTreeNode old = this._activeNode;
                this._activeNode = value;
                if (old != null)
                    old.SetActiveFlag(false);
                if (value != null)
                    value.SetActiveFlag(true);
                EventHandler<ActiveNodeChangedEventArgs> handler = this.ActiveNodeChanged;
                if (handler != null)
                    handler(this, new ActiveNodeChangedEventArgs(value));
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this._host = this.GetTemplateChild("PART_ItemsHost") as Panel;
            SyncNodes(this, this.ItemsSource, this._nodes, this._host);
        }

        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            INotifyCollectionChanged old = oldValue as INotifyCollectionChanged;
            if (old != null)
                old.CollectionChanged -= this.OnItemsSourceCollectionChanged;
            INotifyCollectionChanged observable = newValue as INotifyCollectionChanged;
            if (observable != null)
                observable.CollectionChanged += this.OnItemsSourceCollectionChanged;
            SyncNodes(this, newValue, this._nodes, this._host);
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SyncNodes(this, this.ItemsSource, this._nodes, this._host);
        }

        /// <summary>Makes the nodes match the items, keeping the nodes of items still there.</summary>
        internal static void SyncNodes(XamDataTree tree, IEnumerable source, ObservableCollection<XamDataTreeNode> nodes, Panel host)
        {
            List<XamDataTreeNode> old = new List<XamDataTreeNode>(nodes);
            nodes.Clear();
            if (source != null)
            {
                foreach (object item in source)
                {
                    XamDataTreeNode node = old.Find(n => object.Equals(n.Data, item));
                    if (node != null)
                        old.Remove(node);
                    else
                        node = new XamDataTreeNode(tree, item);
                    nodes.Add(node);
                }
            }
            foreach (XamDataTreeNode gone in old)
            {
                if (tree.ActiveNode == gone)
                    tree.ActiveNode = null;
                tree.SelectionSettings.SelectedNodes.Remove(gone);
            }
            if (host == null)
                return;
            host.Children.Clear();
            foreach (XamDataTreeNode node in nodes)
                host.Children.Add(node.Element);
        }

        internal void OnNodeClicked(XamDataTreeNode node)
        {
            if (!this.IsKeyboardFocusWithin)
                this.Focus();
            this.ActiveNode = node;
            if (!node.IsSelected)
            {
                this.SelectionSettings.SelectedNodes.Clear();
                this.SelectionSettings.SelectedNodes.Add(node);
            }
        }

        internal void OnNodeSelectionChanged(XamDataTreeNode node, bool selected)
        {
            if (this._syncingSelection)
                return;
            if (selected && !this.SelectionSettings.SelectedNodes.Contains(node))
            {
                this.SelectionSettings.SelectedNodes.Clear();
                this.SelectionSettings.SelectedNodes.Add(node);
            }
            else if (!selected)
                this.SelectionSettings.SelectedNodes.Remove(node);
        }

        /// <summary>Nodes put into or taken out of SelectedNodes show it, and the change is reported.</summary>
        private void OnSelectedNodesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this._syncingSelection = true;
            try
            {
                if (e.OldItems != null)
                    foreach (XamDataTreeNode n in e.OldItems)
                        n.IsSelected = false;
                if (e.Action == NotifyCollectionChangedAction.Reset)
                    foreach (XamDataTreeNode n in this.AllNodes())
                        n.IsSelected = this.SelectionSettings.SelectedNodes.Contains(n);
                if (e.NewItems != null)
                    foreach (XamDataTreeNode n in e.NewItems)
                        n.IsSelected = true;
            }
            finally
            {
                this._syncingSelection = false;
            }
            EventHandler<NodeSelectionEventArgs> handler = this.SelectedNodesCollectionChanged;
            if (handler != null)
                handler(this, new NodeSelectionEventArgs(new ReadOnlyCollection<XamDataTreeNode>(new List<XamDataTreeNode>(this.SelectionSettings.SelectedNodes))));
        }

        private IEnumerable<XamDataTreeNode> AllNodes()
        {
            Stack<XamDataTreeNode> pending = new Stack<XamDataTreeNode>(this._nodes);
            while (pending.Count > 0)
            {
                XamDataTreeNode n = pending.Pop();
                yield return n;
                foreach (XamDataTreeNode child in n.Nodes)
                    pending.Push(child);
            }
        }
    }

    public class TreeSelectionSettings : DependencyObject
    {
        public TreeSelectionSettings()
        {
            this.SelectedNodes = new ObservableCollection<XamDataTreeNode>();
        }

        public ObservableCollection<XamDataTreeNode> SelectedNodes { get; }
    }

    public class ActiveNodeChangedEventArgs : EventArgs
    {
        public ActiveNodeChangedEventArgs(XamDataTreeNode newActiveTreeNode)
        {
            this.NewActiveTreeNode = newActiveTreeNode;
        }

        public XamDataTreeNode NewActiveTreeNode { get; private set; }
    }

    public class NodeSelectionEventArgs : EventArgs
    {
        public NodeSelectionEventArgs(ReadOnlyCollection<XamDataTreeNode> currentSelectedNodes)
        {
            this.CurrentSelectedNodes = currentSelectedNodes;
        }

        public ReadOnlyCollection<XamDataTreeNode> CurrentSelectedNodes { get; }
    }
}
