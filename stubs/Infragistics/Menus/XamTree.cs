// Stands in for Infragistics' XamTree: a tree of XamTreeItems made from its items (at once, so
// XamTreeItems is ready when ItemsSource is set) with the ItemTemplate or HierarchicalItemTemplate;
// a click selects an item, keeps SelectedItems and ActiveItem and raises
// SelectionChanged.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Infragistics.Controls.Menus
{
    [TemplatePart(Name = "PART_ItemsHost", Type = typeof(Panel))]
    public class XamTree : ItemsControl
    {
        public static readonly DependencyProperty HierarchicalItemTemplateProperty = DependencyProperty.Register(
            "HierarchicalItemTemplate", typeof(Infragistics.Controls.HierarchicalDataTemplate), typeof(XamTree),
            new PropertyMetadata(null, (d, e) => ((XamTree)d).OnTemplateChanged()));

        public static readonly DependencyProperty SelectionTypeProperty = DependencyProperty.Register(
            "SelectionType", typeof(ItemSelectionType), typeof(XamTree), new PropertyMetadata(ItemSelectionType.Single));

        public static readonly DependencyProperty ActiveItemProperty = DependencyProperty.Register(
            "ActiveItem", typeof(object), typeof(XamTree), new PropertyMetadata(null));

        private readonly TreeItemContainers _containers;
        private bool _syncingSelection;

        static XamTree()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamTree), new FrameworkPropertyMetadata(typeof(XamTree)));
            ItemTemplateProperty.OverrideMetadata(typeof(XamTree), new FrameworkPropertyMetadata(null, (d, e) => ((XamTree)d).OnTemplateChanged()));
        }

        public XamTree()
        {
            this._containers = new TreeItemContainers(this);
            this.SelectedItems = new ObservableCollection<object>();
            this.SelectedItems.CollectionChanged += this.OnSelectedItemsChanged;
        }

        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>The look of each top-level item and its items; unset, the ItemTemplate is used.</summary>
        public Infragistics.Controls.HierarchicalDataTemplate HierarchicalItemTemplate
        {
            get { return (Infragistics.Controls.HierarchicalDataTemplate)GetValue(HierarchicalItemTemplateProperty); }
            set { SetValue(HierarchicalItemTemplateProperty, value); }
        }

        public ItemSelectionType SelectionType
        {
            get { return (ItemSelectionType)GetValue(SelectionTypeProperty); }
            set { SetValue(SelectionTypeProperty, value); }
        }

        /// <summary>The item of the last clicked tree item.</summary>
        public object ActiveItem
        {
            get { return GetValue(ActiveItemProperty); }
            set { SetValue(ActiveItemProperty, value); }
        }

        /// <summary>The items of the selected tree items.</summary>
        public ObservableCollection<object> SelectedItems { get; }

        /// <summary>The tree items of the top-level items, in order.</summary>
        public ReadOnlyCollection<XamTreeItem> XamTreeItems
        {
            get { return this._containers.Items; }
        }

        /// <summary>The look given to the top-level items.</summary>
        private object ItemLook
        {
            get { return (object)this.HierarchicalItemTemplate ?? this.ItemTemplate; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this._containers.SetHost(this.GetTemplateChild("PART_ItemsHost") as Panel);
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            this._containers.Sync(this, this.ItemLook);
        }

        private void OnTemplateChanged()
        {
            this._containers.ApplyLook(this.ItemLook);
        }

        /// <summary>A click on a tree item: it becomes active and the only one selected.</summary>
        internal void OnItemClicked(XamTreeItem container)
        {
            // SelectionType is never read here, so a click always leaves exactly one tree item
            // selected. In XamTree, a SelectionType that allows several selected items lets a
            // click add to the selection.
            this.ActiveItem = container.Item;
            foreach (XamTreeItem other in this.AllContainers())
                if (other != container)
                    other.IsSelected = false;
            container.IsSelected = true;
        }

        internal void OnItemSelectionChanged(XamTreeItem container, bool selected)
        {
            if (this._syncingSelection || container.Item == null)
                return;
            this._syncingSelection = true;
            try
            {
                if (selected && !this.SelectedItems.Contains(container.Item))
                    this.SelectedItems.Add(container.Item);
                else if (!selected)
                    this.SelectedItems.Remove(container.Item);
            }
            finally
            {
                this._syncingSelection = false;
            }
            object[] changed = { container.Item };
            SelectionChangedEventHandler handler = this.SelectionChanged;
            if (handler != null)
                handler(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent,
                    selected ? new object[0] : changed, selected ? changed : new object[0]));
        }

        /// <summary>Items put into or taken out of SelectedItems select or unselect their tree items.</summary>
        private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this._syncingSelection)
                return;
            this._syncingSelection = true;
            try
            {
                foreach (XamTreeItem c in this.AllContainers())
                    if (c.Item != null)
                        c.IsSelected = this.SelectedItems.Contains(c.Item);
            }
            finally
            {
                this._syncingSelection = false;
            }
        }

        private IEnumerable<XamTreeItem> AllContainers()
        {
            Stack<XamTreeItem> pending = new Stack<XamTreeItem>(this.XamTreeItems);
            while (pending.Count > 0)
            {
                XamTreeItem c = pending.Pop();
                yield return c;
                foreach (XamTreeItem child in c.XamTreeItems)
                    pending.Push(child);
            }
        }
    }
}
