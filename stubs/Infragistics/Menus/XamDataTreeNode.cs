// Stands in for Infragistics' XamDataTreeNode, XamDataTreeNodesCollection and
// XamDataTreeNodeDataContext: a node of a XamDataTree for one data item, with the nodes of the
// item's child collection; its look gets a XamDataTreeNodeDataContext (Node and Data).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Infragistics.Controls.Menus
{
    public class XamDataTreeNodesCollection : ReadOnlyObservableCollection<XamDataTreeNode>
    {
        internal XamDataTreeNodesCollection(ObservableCollection<XamDataTreeNode> nodes)
            : base(nodes)
        {
        }
    }

    public class XamDataTreeNodeDataContext
    {
        internal XamDataTreeNodeDataContext(XamDataTreeNode node)
        {
            this.Node = node;
        }

        public XamDataTreeNode Node { get; private set; }

        public object Data
        {
            get { return this.Node.Data; }
        }
    }

    public class XamDataTreeNode : DependencyObject
    {
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
            "IsExpanded", typeof(bool), typeof(XamDataTreeNode), new PropertyMetadata(false, (d, e) => ((XamDataTreeNode)d).UpdateLook()));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(XamDataTreeNode), new PropertyMetadata(false, OnIsSelectedChanged));

        private readonly XamDataTree _tree;
        private readonly ObservableCollection<XamDataTreeNode> _nodes = new ObservableCollection<XamDataTreeNode>();
        private readonly StackPanel _element = new StackPanel();
        private readonly Border _header = new Border { Padding = new Thickness(1) };
        private readonly ToggleButton _expander = new ToggleButton { Width = 16, Focusable = false };
        private readonly StackPanel _childPanel = new StackPanel { Margin = new Thickness(16, 0, 0, 0) };
        private IEnumerable _childSource;
        private bool _isActive;

        internal XamDataTreeNode(XamDataTree tree, object data)
        {
            this._tree = tree;
            this.Data = data;
            this.Nodes = new XamDataTreeNodesCollection(this._nodes);
            this.BuildLook();
            this.SetChildSource(FindChildren(data, tree.GlobalNodeLayouts));
        }

        public object Data { get; private set; }

        public XamDataTreeNodesCollection Nodes { get; }

        public bool HasChildren
        {
            get { return this._nodes.Count > 0; }
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>Whether this is the tree's active node; setting it makes it so.</summary>
        public bool IsActive
        {
            get { return this._isActive; }
            set
            {
                if (value)
                    this._tree.ActiveNode = this;
                else if (this._tree.ActiveNode == this)
                    this._tree.ActiveNode = null;
            }
        }

        internal UIElement Element
        {
            get { return this._element; }
        }

        internal void SetActiveFlag(bool active)
        {
            this._isActive = active;
            this.UpdateLook();
        }

        /// <summary>The layout for the item: by the name of its type or of a base type, else the first one.</summary>
        private static NodeLayout FindLayout(object data, IList<NodeLayout> layouts)
        {
            for (Type t = data == null ? null : data.GetType(); t != null; t = t.BaseType)
                foreach (NodeLayout layout in layouts)
                    if (layout.TargetTypeName == t.Name)
                        return layout;
            return layouts.Count > 0 ? layouts[0] : null;
        }

        /// <summary>The item's child collection: a property a layout's Key names, else its first collection property.</summary>
        private static IEnumerable FindChildren(object data, IList<NodeLayout> layouts)
        {
            if (data == null)
                return null;
            PropertyInfo first = null;
            foreach (PropertyInfo p in data.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0 || p.PropertyType == typeof(string)
                    || !typeof(IEnumerable).IsAssignableFrom(p.PropertyType))
                    continue;
                foreach (NodeLayout layout in layouts)
                    if (layout.Key == p.Name)
                        return p.GetValue(data) as IEnumerable;
                if (first == null)
                    first = p;
            }
            return first == null ? null : first.GetValue(data) as IEnumerable;
        }

        private void BuildLook()
        {
            NodeLayout layout = FindLayout(this.Data, this._tree.GlobalNodeLayouts);
            FrameworkElement content;
            if (layout != null && layout.ItemTemplate != null)
                content = new ContentPresenter { Content = new XamDataTreeNodeDataContext(this), ContentTemplate = layout.ItemTemplate };
            else
            {
                TextBlock text = new TextBlock();
                if (layout != null && !string.IsNullOrEmpty(layout.DisplayMemberPath))
                    text.SetBinding(TextBlock.TextProperty, new Binding(layout.DisplayMemberPath) { Source = this.Data });
                else
                    text.Text = Convert.ToString(this.Data);
                content = text;
            }
            if (layout != null && !string.IsNullOrEmpty(layout.IsExpandedMemberPath) && this.Data != null)
                BindingOperations.SetBinding(this, IsExpandedProperty, new Binding(layout.IsExpandedMemberPath) { Source = this.Data, Mode = BindingMode.TwoWay });

            this._expander.Content = "+";
            this._expander.Click += (s, e) => this.IsExpanded = !this.IsExpanded;
            DockPanel row = new DockPanel();
            DockPanel.SetDock(this._expander, Dock.Left);
            row.Children.Add(this._expander);
            row.Children.Add(content);
            this._header.Child = row;
            this._header.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.OnHeaderMouseDown), true);
            this._header.AddHandler(UIElement.MouseRightButtonDownEvent, new MouseButtonEventHandler(this.OnHeaderMouseDown), true);
            this._element.Children.Add(this._header);
            this._element.Children.Add(this._childPanel);
            this.UpdateLook();
        }

        private void OnHeaderMouseDown(object sender, MouseButtonEventArgs e)
        {
            this._tree.OnNodeClicked(this);
        }

        private void UpdateLook()
        {
            this._expander.Visibility = this._nodes.Count > 0 ? Visibility.Visible : Visibility.Hidden;
            this._expander.IsChecked = this.IsExpanded;
            this._expander.Content = this.IsExpanded ? "-" : "+";
            this._childPanel.Visibility = this.IsExpanded ? Visibility.Visible : Visibility.Collapsed;
            this._header.Background = this.IsSelected ? new SolidColorBrush(Color.FromRgb(0xDC, 0xEB, 0xFC)) : Brushes.Transparent;
            this._header.BorderBrush = this._isActive ? Brushes.SteelBlue : null;
            this._header.BorderThickness = new Thickness(this._isActive ? 1 : 0);
        }

        private void SetChildSource(IEnumerable source)
        {
            INotifyCollectionChanged old = this._childSource as INotifyCollectionChanged;
            if (old != null)
                old.CollectionChanged -= this.OnChildSourceChanged;
            this._childSource = source;
            INotifyCollectionChanged observable = source as INotifyCollectionChanged;
            if (observable != null)
                observable.CollectionChanged += this.OnChildSourceChanged;
            this.SyncChildren();
        }

        private void OnChildSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.SyncChildren();
        }

        private void SyncChildren()
        {
            XamDataTree.SyncNodes(this._tree, this._childSource, this._nodes, this._childPanel);
            this.UpdateLook();
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamDataTreeNode node = (XamDataTreeNode)d;
            node.UpdateLook();
            node._tree.OnNodeSelectionChanged(node, (bool)e.NewValue);
        }
    }
}
