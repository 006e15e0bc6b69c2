// Stands in for Infragistics' XamTreeItem: one node of a XamTree, showing its item with the tree's
// look, expanding to its own items and taking part in the tree's selection.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Infragistics.Controls.Menus
{
    [TemplatePart(Name = "PART_Header", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ItemsHost", Type = typeof(Panel))]
    public class XamTreeItem : HeaderedItemsControl
    {
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
            "IsExpanded", typeof(bool), typeof(XamTreeItem),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(XamTreeItem),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsSelectedChanged));

        public static readonly DependencyProperty HierarchicalItemTemplateProperty = DependencyProperty.Register(
            "HierarchicalItemTemplate", typeof(Infragistics.Controls.HierarchicalDataTemplate), typeof(XamTreeItem),
            new PropertyMetadata(null, (d, e) => ((XamTreeItem)d).ApplyOwnLook()));

        private readonly TreeItemContainers _containers;
        private FrameworkElement _header;
        private XamTree _tree;
        private object _inheritedLook;

        static XamTreeItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamTreeItem), new FrameworkPropertyMetadata(typeof(XamTreeItem)));
        }

        public XamTreeItem()
        {
            this._containers = new TreeItemContainers(this);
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

        /// <summary>The look of this item (Template) and of its items (ItemTemplate); unset, the look its parent gives.</summary>
        public Infragistics.Controls.HierarchicalDataTemplate HierarchicalItemTemplate
        {
            get { return (Infragistics.Controls.HierarchicalDataTemplate)GetValue(HierarchicalItemTemplateProperty); }
            set { SetValue(HierarchicalItemTemplateProperty, value); }
        }

        /// <summary>The tree items of this item's items, in order.</summary>
        public ReadOnlyCollection<XamTreeItem> XamTreeItems
        {
            get { return this._containers.Items; }
        }

        /// <summary>The data item this tree item shows, or null for an item given as a XamTreeItem.</summary>
        internal object Item { get; private set; }

        private object Look
        {
            get { return (object)this.HierarchicalItemTemplate ?? this._inheritedLook; }
        }

        /// <summary>Binds this tree item to its tree and item, shown with the look (a DataTemplate or a HierarchicalDataTemplate).</summary>
        internal void Attach(XamTree tree, object item, object look)
        {
            this._tree = tree;
            if (item != null && this.Item == null)
            {
                this.Item = item;
                this.DataContext = item;
                this.Header = item;
            }
            if (this.Item != null)
                this.ApplyLook(look);
        }

        internal void Detach()
        {
            this._tree = null;
        }

        /// <summary>Takes the look its parent gives.</summary>
        internal void ApplyLook(object look)
        {
            this._inheritedLook = look;
            this.ApplyOwnLook();
        }

        /// <summary>
        /// Shows the item with its look's template; a hierarchical data template also gives the
        /// item's children (its ItemsSource) and the children's look (its ItemTemplate, else itself).
        /// </summary>
        private void ApplyOwnLook()
        {
            object look = this.Look;
            Infragistics.Controls.HierarchicalDataTemplate own = look as Infragistics.Controls.HierarchicalDataTemplate;
            System.Windows.HierarchicalDataTemplate wpf = look as System.Windows.HierarchicalDataTemplate;
            this.HeaderTemplate = own != null ? own.Template : look as DataTemplate;
            if (wpf != null && wpf.ItemsSource != null && this.ReadLocalValue(ItemsSourceProperty) == DependencyProperty.UnsetValue)
                this.SetBinding(ItemsSourceProperty, wpf.ItemsSource);
            this._containers.ApplyLook(this.ChildLook);
        }

        /// <summary>The look this item gives its children.</summary>
        private object ChildLook
        {
            get
            {
                object look = this.Look;
                Infragistics.Controls.HierarchicalDataTemplate own = look as Infragistics.Controls.HierarchicalDataTemplate;
                if (own != null)
                    return (object)own.ItemTemplate ?? own;
                System.Windows.HierarchicalDataTemplate wpf = look as System.Windows.HierarchicalDataTemplate;
                if (wpf != null)
                    return (object)wpf.ItemTemplate ?? wpf;
                return look;
            }
        }

        public override void OnApplyTemplate()
        {
            if (this._header != null)
            {
                this._header.RemoveHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.OnHeaderMouseDown));
                this._header.RemoveHandler(MouseRightButtonDownEvent, new MouseButtonEventHandler(this.OnHeaderMouseDown));
            }
            base.OnApplyTemplate();
            this._header = this.GetTemplateChild("PART_Header") as FrameworkElement;
            if (this._header != null)
            {
                // Also when the item's own content has handled the click.
                this._header.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.OnHeaderMouseDown), true);
                this._header.AddHandler(MouseRightButtonDownEvent, new MouseButtonEventHandler(this.OnHeaderMouseDown), true);
            }
            this._containers.SetHost(this.GetTemplateChild("PART_ItemsHost") as Panel);
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            this._containers.Sync(this._tree, this.ChildLook);
        }

        private void OnHeaderMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this._tree != null)
                this._tree.OnItemClicked(this);
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamTreeItem item = (XamTreeItem)d;
            if (item._tree != null)
                item._tree.OnItemSelectionChanged(item, (bool)e.NewValue);
        }
    }
}
