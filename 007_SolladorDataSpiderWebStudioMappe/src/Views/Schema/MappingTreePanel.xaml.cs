/*
 * Shows a tree of mapping nodes in an Infragistics XamTreeView, draws one leader line per node on
 * a separate layer, and lets the user reorder nodes by drag and drop. Setting RootNode binds the
 * tree and walks it recursively, recording each node's tree item in treeItemMap, collapsing the
 * item and subscribing to the node's expansion and collection changes. Items get their template,
 * bindings and line and become visible only once their row index reaches the viewport; this is
 * rechecked on scroll, resize and expansion. Drag-over handlers record a single
 * moveTreeNodesTarget with its DropPosition, which the drop handlers use to move every selected
 * node through the view model. Row positions assume a fixed row height of 22 units.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Menus;
using Infragistics.DragDrop;
using System.Collections.Specialized;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
	public partial class MappingTreePanel : UserControl, IMappingTreeView
	{
		/// <summary>
		/// Changing the root runs OnRootNodePropertyChanged, which enumerates the new value, so a
		/// non-null root is expected.
		/// </summary>
		public static readonly DependencyProperty RootNodeProperty = DependencyProperty.Register(
			"RootNode", typeof(MappingTreeNodeViewModel), typeof(MappingTreePanel), new PropertyMetadata(
				(d, e) => ((MappingTreePanel)d).OnRootNodePropertyChanged((MappingTreeNodeViewModel)e.NewValue)
				));

		public MappingTreeNodeViewModel RootNode
		{
			get { return (MappingTreeNodeViewModel)GetValue(RootNodeProperty); }
			set { SetValue(RootNodeProperty, value); }
		}

		/// <summary>
		/// Read only when HierarchicalDataTemplate is first built and then cached, so a later
		/// change does not reach the tree.
		/// </summary>
		public static readonly DependencyProperty TreeItemTemplateProperty = DependencyProperty.Register(
			"TreeItemTemplate", typeof(DataTemplate), typeof(MappingTreePanel), new PropertyMetadata(
				(d, e) => { }
				));

		public DataTemplate TreeItemTemplate
		{
			get { return (DataTemplate)GetValue(TreeItemTemplateProperty); }
			set { SetValue(TreeItemTemplateProperty, value); }
		}

		/// <summary>
		/// Read in AddLine each time a line is created; it must load a LeaderLine, and when it is
		/// null no lines are drawn.
		/// </summary>
		public static readonly DependencyProperty LineTemplateProperty = DependencyProperty.Register(
			"LineTemplate", typeof(DataTemplate), typeof(MappingTreePanel), new PropertyMetadata(
				(d, e) => { }
				));

		public DataTemplate LineTemplate
		{
			get { return (DataTemplate)GetValue(LineTemplateProperty); }
			set { SetValue(LineTemplateProperty, value); }
		}

		/// <summary>
		/// Only a change to true has an effect: all existing lines are refreshed.
		/// </summary>
		public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
			"IsActive", typeof(bool), typeof(MappingTreePanel), new PropertyMetadata(
				(d, e) => ((MappingTreePanel)d).IsActivePropertyChanged((bool)e.NewValue)
				));

		public bool IsActive
		{
			get { return (bool)GetValue(IsActiveProperty); }
			set { SetValue(IsActiveProperty, value); }
		}

		/// <summary>
		/// Forwarded to InputTreeView on change only; the default Single is not pushed, because WPF
		/// does not run the callback for a default value.
		/// </summary>
		public static readonly DependencyProperty SelectionTypeProperty = DependencyProperty.Register(
			"SelectionType", typeof(ItemSelectionType), typeof(MappingTreePanel), new PropertyMetadata(
				ItemSelectionType.Single,
				(d, e) => ((MappingTreePanel)d).InputTreeView.SelectionType = (ItemSelectionType)e.NewValue
				));

		public ItemSelectionType SelectionType
		{
			get { return (ItemSelectionType)GetValue(SelectionTypeProperty); }
			set { SetValue(SelectionTypeProperty, value); }
		}

		/// <summary>
		/// Has no public setter; the constructor points it at InputTreeView.SelectedItems, so it is
		/// the tree's own selection collection.
		/// </summary>
		public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
			"SelectedItems", typeof(ObservableCollection<object>), typeof(MappingTreePanel), new PropertyMetadata(null)
			);

		/// <summary>
		/// Each event starts with an empty delegate, so it can be raised without a null check.
		/// </summary>
		public event RoutedPropertyChangedEventHandler<double> VerticalScrollValueChanged = delegate { };
		public event RoutedPropertyChangedEventHandler<double> HorizontalScrollValueChanged = delegate { };

		public event SelectionChangedEventHandler SelectionChanged = delegate { };
		public event EventHandler<DropEventArgs> ItemDrop = delegate { };
		public event EventHandler<DragDropMoveEventArgs> ItemDragOver = delegate { };
		public event EventHandler<DragDropEventArgs> ItemDragLeave = delegate { };
		public ObservableCollection<object> SelectedItems
		{
			get { return (ObservableCollection<object>)GetValue(SelectedItemsProperty); }
		}

		// 未展開のアイテムはVisibility=Collapsedにして、非表示にする
		// アイテムがクリアされても、高さが表示に影響なくするため
		private readonly Dictionary<MappingTreeNodeViewModel, XamTreeItem> treeItemMap = new Dictionary<MappingTreeNodeViewModel, XamTreeItem>();
		// すべてのライン
		private readonly Dictionary<MappingTreeNodeViewModel, LeaderLine> lineMap = new Dictionary<MappingTreeNodeViewModel, LeaderLine>();

		private readonly MultipleItemDnDSupport multipleItemDnDSupport;

		public MappingTreePanel()
		{
			InitializeComponent();

			// Scroll-bar hooks wait for Loaded, and the handler detaches itself so they are
			// registered once.
			Loaded += RegisterScrollBarEvent;

			multipleItemDnDSupport = new MultipleItemDnDSupport(this);
			// SelectedItems must be set before its CollectionChanged is subscribed below, or the
			// subscription would run against null.
			SetValue(SelectedItemsProperty, InputTreeView.SelectedItems);
			InputTreeView.SelectionChanged += (s, e) => SelectionChanged(this, e);
			SelectedItems.CollectionChanged += multipleItemDnDSupport.OnSelectedItemsCollectionChanged;
		}

		public MappingTreeViewModel ViewModel
		{
			get { return ControlUtil.CastDataContext<MappingTreeViewModel>(this); }
		}

		/// <summary>
		/// Built on first access, with TreeItemTemplate used for both the item and its children.
		/// </summary>
		private Infragistics.Controls.HierarchicalDataTemplate hierarchicalDataTemplate;
		public Infragistics.Controls.HierarchicalDataTemplate HierarchicalDataTemplate
		{
			get
			{
				if (hierarchicalDataTemplate == null)
				{
					hierarchicalDataTemplate = new Infragistics.Controls.HierarchicalDataTemplate()
					{
						Template = TreeItemTemplate,
						ItemTemplate = TreeItemTemplate
					};
				}

				return hierarchicalDataTemplate;
			}
		}


		/// <summary>
		/// The callback runs synchronously; for example, rowIndex 3 at vertical offset 10 gives y =
		/// 3*22+24-10 = 80.
		/// </summary>
		public void GetVisibleTreeItemPosition(int rowIndex, UIElement parent, Action<Point> callback)
		{
			callback(new Point(0, rowIndex * 22 + 24 - ScrollViewer.VerticalOffset));
		}


		/// <summary>
		/// Counts rows in display order starting at 1, descending only into expanded items. With A
		/// expanded over a1 and a2, then B, rows 1 to 4 are A, a1, a2, B. Returns null for 0 or
		/// out-of-range indexes.
		/// </summary>
		public XamTreeItem FindVisibleTreeItem(int rowIndex)
		{
			int count = 0;

			foreach (var item in InputTreeView.XamTreeItems)
			{
				count++;
				if (rowIndex == count)
				{
					return item;
				}
				if (item.IsExpanded)
				{
					var result = FindVisibleTreeItem(item, rowIndex, ref count);
					if (result != null)
					{
						return result;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// The node currently marked as drop target; ClearMoveSelecteItemsTarget resets it before
		/// another is set, so at most one node carries a DropPosition.
		/// </summary>
		private MappingTreeNodeViewModel moveTreeNodesTarget;

		/// <summary>
		/// Finds the target from the pointer position rather than from the item under the pointer,
		/// so it can yield Before or After.
		/// </summary>
		public void OnTreeItemDragOver(object sender, DragDropMoveEventArgs e)
		{
			if (!CanMoveSelectedTreeItem())
			{
				return;
			}

			DropPosition dropPosition = DropPosition.None;
			var viewModel = FindMoveTreeItemsTarget(e.GetPosition(this), ref dropPosition);
			// Drag-over fires on every mouse move. Returning early when the target and position
			// have not changed avoids clearing and setting DropPosition again on each move.
			if (moveTreeNodesTarget == viewModel && (viewModel == null || viewModel.DropPosition == dropPosition))
			{
				return;
			}
			ClearMoveSelecteItemsTarget();
			if (viewModel == null)
			{
				return;
			}

			// Dropping a node relative to itself is ignored; only the dragged panel's node is
			// checked against the target, not the rest of the selection.
			var panel = (MappingTreeItemPanel)e.DragSource;
			if (panel.DataContext == viewModel)
			{
				return;
			}

			// An After drop on an expanded node checks the target itself as the new parent; every
			// other case checks the target's parent.
			if (viewModel.IsExpanded && dropPosition == DropPosition.After)
			{
				if (!ViewModel.CanMoveInto((MappingTreeNodeViewModel)panel.DataContext, viewModel))
				{
					return;
				}
			}
			else if (!ViewModel.CanMoveInto((MappingTreeNodeViewModel)panel.DataContext, viewModel.Parent))
			{
				return;
			}

			viewModel.DropPosition = dropPosition;
			moveTreeNodesTarget = viewModel;
		}

		public void OnTreeItemDrop(object sender, DropEventArgs e)
		{
			MoveSelectedTreeItems();
		}

		public void OnTreeItemDragLeave(object sender, DragDropEventArgs e)
		{
			ClearMoveSelecteItemsTarget();
		}

		/// <summary>
		/// A drag over an item always means Into, and repeated events for the same target return
		/// early so the mark is not reset.
		/// </summary>
		public void OnTreeItemDragOverOnTreeItem(object sender, DragDropMoveEventArgs e)
		{
			if (!CanMoveSelectedTreeItem())
			{
				return;
			}

			var viewModel = (MappingTreeNodeViewModel)((MappingTreeItemPanel)e.DropTarget).DataContext;
			if (moveTreeNodesTarget == viewModel)
			{
				return;
			}
			ClearMoveSelecteItemsTarget();

			var panel = (MappingTreeItemPanel)e.DragSource;
			if (panel.DataContext == viewModel)
			{
				return;
			}

			if (!ViewModel.CanMoveInto((MappingTreeNodeViewModel)panel.DataContext, viewModel))
			{
				return;
			}

			moveTreeNodesTarget = viewModel;
			moveTreeNodesTarget.DropPosition = DropPosition.Into;
		}

		public void OnTreeItemDropOnTreeItem(object sender, DragDropEventArgs e)
		{
			MoveSelectedTreeItems();
		}

		public void OnTreeItemDragLeaveOnTreeItem(object sender, DragDropEventArgs e)
		{
			ClearMoveSelecteItemsTarget();
		}

		/// <summary>
		/// True only if every selected node is editable and the nodes share a parent; an empty
		/// selection gives true.
		/// </summary>
		private bool CanMoveSelectedTreeItem()
		{
			MappingTreeNodeViewModel parent = null;
			foreach (MappingTreeNodeViewModel item in SelectedItems)
			{
				if (!ViewModel.CanEditSchema(item))
				{
					return false;
				}

				if (parent == null)
				{
					parent = item.Parent;
				}
				else if (parent != item.Parent)
				{
					return false;
				}
			}

			return true;
		}

		private void MoveSelectedTreeItems()
		{
			if (!CanMoveSelectedTreeItem())
			{
				return;
			}

			if (moveTreeNodesTarget == null)
			{
				return;
			}

			// The selection is snapshotted before any move, then sorted by Index so the moved
			// nodes keep their relative order.
			var items = new MappingTreeNodeViewModel[SelectedItems.Count];
			SelectedItems.CopyTo(items, 0);
			foreach (var item in items.OrderBy(item => item.Index))
			{
				switch (moveTreeNodesTarget.DropPosition)
				{
					case DropPosition.Into:
						ViewModel.MoveInto(item, moveTreeNodesTarget);
						break;
					// Each node goes before the same target, so ascending order keeps them in
					// sequence: indexes 2 and 5 before T end as 2, 5, T.
					case DropPosition.Before:
						ViewModel.MoveBefore(item, moveTreeNodesTarget);
						break;
					// The just-moved node becomes the new target, so the next one lands after it:
					// indexes 2 and 5 after X end as X, 2, 5.
					case DropPosition.After:
						ViewModel.MoveAfter(item, moveTreeNodesTarget);
						moveTreeNodesTarget.DropPosition = DropPosition.None;
						moveTreeNodesTarget = item;
						moveTreeNodesTarget.DropPosition = DropPosition.After;
						break;
					default:
						throw new InvalidOperationException("DropPosition must be Before or After");
				}
			}
			ClearMoveSelecteItemsTarget();
		}

		private void ClearMoveSelecteItemsTarget()
		{
			if (moveTreeNodesTarget == null)
			{
				return;
			}
			moveTreeNodesTarget.DropPosition = DropPosition.None;
			moveTreeNodesTarget = null;
		}

		/// <summary>
		/// Vertical scrolling also rechecks item visibility, deferred through the dispatcher so it
		/// runs after the current scroll event.
		/// </summary>
		private void RegisterScrollBarEvent(object sender, RoutedEventArgs e)
		{
			var scrollBar = ControlUtil.GetScrollBars(ScrollViewer).Vertical;
			scrollBar.ValueChanged += (s2, e2) =>
			{
				VerticalScrollValueChanged(s2, e2);
				Dispatcher.BeginInvoke(new Action(() =>
				{
					RefreshItemsVisibility();
				}));
			};
			scrollBar = ControlUtil.GetScrollBars(ScrollViewer).Horizontal;
			scrollBar.ValueChanged += (s2, e2) =>
			{
				HorizontalScrollValueChanged(s2, e2);
			};
			Loaded -= RegisterScrollBarEvent;
		}

		private void RefreshItemsVisibility()
		{
			foreach (MappingTreeNodeViewModel nodeViewModel in RootNode.Rows)
			{
				RefreshItemsVisibility(nodeViewModel);
			}
		}

		/// <summary>
		/// Covers only the given node. For example, ActualHeight 220 at offset 44 gives (220+44)/22
		/// = 12, so rows up to 14 are realized. Once made visible, an item is never collapsed again
		/// here. The node must already be in treeItemMap.
		/// </summary>
		private void RefreshItemsVisibility(MappingTreeNodeViewModel nodeViewModel)
		{
			int lastVisibleRowIndex = (int)(ActualHeight + ScrollViewer.VerticalOffset) / 22;
			if (nodeViewModel.RowIndex > lastVisibleRowIndex + 2 /* 上下表示の誤差の解消の為に２を足す */)
			{
				// 画面に表示場合だけ表示させればいいので、下へすると、効率が向上する。
				return;
			}

			if (!treeItemMap.ContainsKey(nodeViewModel))
			{
				throw new InvalidOperationException("MappingTreeNodeViewModel is not included in treeItemMap." + nodeViewModel);
			}
			if (treeItemMap[nodeViewModel].Visibility == Visibility.Collapsed)
			{
				ApplyTemplate(treeItemMap[nodeViewModel], nodeViewModel);
				AddLine(treeItemMap[nodeViewModel], nodeViewModel);
				treeItemMap[nodeViewModel].Visibility = Visibility.Visible;
			}
		}

		private void ApplyTemplate(XamTreeItem item, MappingTreeNodeViewModel node)
		{
			item.HierarchicalItemTemplate = HierarchicalDataTemplate;
			// Both bindings have no source, so they bind two-way to the item's DataContext.
			item.SetBinding(XamTreeItem.IsExpandedProperty, new Binding("IsExpanded") { Mode = BindingMode.TwoWay });
			item.SetBinding(XamTreeItem.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay });
		}

		/// <summary>
		/// Creates at most one line per node. The line is refreshed now and again when the item
		/// loads, since its position depends on the item's layout.
		/// </summary>
		private void AddLine(XamTreeItem item, MappingTreeNodeViewModel node)
		{
			if (lineMap.ContainsKey(node))
			{
				return;
			}

			if (LineTemplate == null)
			{
				return;
			}

			var line = LineTemplate.LoadContent() as LeaderLine;
			if (line == null)
			{
				throw new InvalidOperationException("invalid LineTemplate.");
			}
			line.MappingTreePanel = this;
			line.DataContext = node;
			LineLayer.Children.Add(line.Line);

			lineMap.Add(node, line);

			item.Loaded += (s, e) => line.Refresh();
			line.Refresh();
		}

		/// <summary>
		/// Pairs each root child with the item at the same index in XamTreeItems, which assumes the
		/// items exist in source order right after ItemsSource is set. Only top-level items get the
		/// multi-item mouse handler.
		/// </summary>
		private void OnRootNodePropertyChanged(MappingTreeNodeViewModel rootNode)
		{
			InputTreeView.HierarchicalItemTemplate = HierarchicalDataTemplate;
			InputTreeView.ItemsSource = rootNode;
			int i = 0;
			foreach (var node in rootNode)
			{
				var item = InputTreeView.XamTreeItems[i++];
				BindItemsSourceRecursively(item, node);

				item.MouseLeftButtonDown += multipleItemDnDSupport.OnTreeItemMouseLeftButtonDown;
			}
			AdjustGridHeight();
		}

		/// <summary>
		/// Children are bound first, then the node is added to treeItemMap; that add must come
		/// before RefreshItemsVisibility(node), which throws for unmapped nodes. Adding a node
		/// twice throws in Dictionary.Add.
		/// </summary>
		private void BindItemsSourceRecursively(XamTreeItem item, MappingTreeNodeViewModel node)
		{
			item.Visibility = Visibility.Collapsed;
			item.ItemsSource = node;

			int i = 0;
			foreach (var childNode in node)
			{
				var childItem = item.XamTreeItems[i];
				BindItemsSourceRecursively(childItem, childNode);
				i++;
			}
			treeItemMap.Add(node, item);
			node.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == "IsExpanded")
				{
					RefreshItemsVisibility();
					AdjustGridHeight();
				}
			};
			node.CollectionChanged +=
			new NotifyCollectionChangedEventHandler(OnNodeCollectionChanged);
			RefreshItemsVisibility(node);
			AdjustGridHeight();
		}

		/// <summary>
		/// The grid is at least as tall as the panel: LastRowIndex 10 gives 231, and ActualHeight
		/// 300 gives 279, so the height is 279.
		/// </summary>
		private void AdjustGridHeight()
		{
			double lastRowHeight = RootNode.LastRowIndex * 22 + 11;
			double margin = ActualHeight - 3 - 18; // 18 is scroll bar width
			Grid.Height = Math.Max(lastRowHeight, margin);
		}

		/// <summary>
		/// Only Add and Remove are handled; Replace, Move and Reset leave the maps unchanged. After
		/// a removal, lines are refreshed once after 100 ms, and the timer stops itself on the
		/// first tick.
		/// </summary>
		private void OnNodeCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			switch (args.Action)
			{
				case NotifyCollectionChangedAction.Add:
					int index = args.NewStartingIndex;
					foreach (MappingTreeNodeViewModel nodeViewModel in args.NewItems)
					{
						AddNode((MappingTreeNodeViewModel)sender, index++, nodeViewModel);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach (MappingTreeNodeViewModel nodeViewModel in args.OldItems)
					{
						RemoveNode(nodeViewModel);
					}

					var lazyRefreshTimer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
					lazyRefreshTimer.Tick += (s, e) =>
					{
						RefreshLines();
						lazyRefreshTimer.Stop();
						lazyRefreshTimer = null;
					};
					lazyRefreshTimer.Start();
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Uses the parent item's generated child at the same index; the line is added at once,
		/// even for rows still outside the viewport.
		/// </summary>
		private void AddNode(MappingTreeNodeViewModel parent, int index, MappingTreeNodeViewModel nodeViewModel)
		{
			if (!treeItemMap.ContainsKey(parent))
			{
				throw new InvalidOperationException("MappingTreeNodeViewModel is not included in treeItemMap." + parent);
			}
			XamTreeItem item = treeItemMap[parent];
			XamTreeItem childItem = item.XamTreeItems[index];
			if (childItem != null)
			{
				BindItemsSourceRecursively(childItem, nodeViewModel);
				AddLine(childItem, nodeViewModel);
			}
		}

		/// <summary>
		/// Walks the subtree through each child item's ItemsSource, which
		/// BindItemsSourceRecursively set to that child's node, removing lines and map entries.
		/// </summary>
		private void RemoveNode(MappingTreeNodeViewModel nodeViewModel)
		{
			if (!treeItemMap.ContainsKey(nodeViewModel))
			{
				return;
			}
			if (lineMap.ContainsKey(nodeViewModel))
			{
				LineLayer.Children.Remove(lineMap[nodeViewModel].Line);
				lineMap.Remove(nodeViewModel);
			}

			if (nodeViewModel != null)
			{
				nodeViewModel.CollectionChanged -= OnNodeCollectionChanged;
			}
			XamTreeItem xamTreeItem = treeItemMap[nodeViewModel];
			treeItemMap.Remove(nodeViewModel);
			foreach (XamTreeItem item in xamTreeItem.XamTreeItems)
			{
				RemoveNode((MappingTreeNodeViewModel)item.ItemsSource);
			}
			AdjustGridHeight();
		}

		/// <summary>
		/// count is shared by ref with the caller, so numbering continues across nesting levels.
		/// </summary>
		private XamTreeItem FindVisibleTreeItem(XamTreeItem item, int rowIndex, ref int count)
		{
			foreach (var childItem in item.XamTreeItems)
			{
				count++;
				if (rowIndex == count)
				{
					return childItem;
				}
				if (childItem.IsExpanded)
				{
					var result = FindVisibleTreeItem(childItem, rowIndex, ref count);
					if (result != null)
					{
						return result;
					}
				}
			}

			return null;
		}

		private void IsActivePropertyChanged(bool isActive)
		{
			if (isActive)
			{
				RefreshLines();
			}
		}

		private void RefreshLines()
		{
			foreach (var line in lineMap.Values)
			{
				line.Refresh();
			}
		}

		private void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			RefreshItemsVisibility();
			RefreshLines();
			AdjustGridHeight();
		}

		/// <summary>
		/// tempPrevItem is passed through every call, so "previous" means the last row above the
		/// pointer at any depth.
		/// </summary>
		private MappingTreeNodeViewModel FindMoveTreeItemsTarget(Point point, ref DropPosition dropPosition)
		{
			XamTreeItem prevItem = null;
			XamTreeItem tempPrevItem = null;
			foreach (var item in InputTreeView.XamTreeItems)
			{
				var result = FindMoveTreeItemsTarget(item, point, ref dropPosition, ref tempPrevItem);
				if (result != null)
				{
					return result;
				}
				prevItem = item;
			}
			// If no item matched, the pointer is below every row, so the last top-level item is
			// returned; an empty tree gives null. dropPosition keeps the value the caller passed in.
			if (prevItem == null)
			{
				return null;
			}
			return (MappingTreeNodeViewModel)prevItem.DataContext;
		}

		/// <summary>
		/// With an item top at 100: y 101 gives After on the previous row, y 103 gives Before on
		/// this item, and y 110 moves on to the next rows. At the first row, y 101 returns null
		/// because there is no previous row.
		/// </summary>
		private MappingTreeNodeViewModel FindMoveTreeItemsTarget(XamTreeItem item, Point point, ref DropPosition dropPosition, ref XamTreeItem prev)
		{
			var transform = item.TransformToVisual(this);
			Point itemPoint1 = transform.Transform(ControlUtil.TransformedPoint(item, new Point()));
			if (point.Y < itemPoint1.Y + 5)
			{
				if (point.Y < itemPoint1.Y + 2)
				{
					if (prev == null)
					{
						return null;
					}
					dropPosition = DropPosition.After;
					return (MappingTreeNodeViewModel)prev.DataContext;
				}
				dropPosition = DropPosition.Before;
				return (MappingTreeNodeViewModel)item.DataContext;
			}

			prev = item;

			if (item.IsExpanded)
			{
				foreach (var child in item.XamTreeItems)
				{
					var result = FindMoveTreeItemsTarget(child, point, ref dropPosition, ref prev);
					if (result != null)
					{
						return result;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The focus border is 1 unit thick while focused and 0 otherwise.
		/// </summary>
		private void OnGotFocus(object sender, RoutedEventArgs e)
		{
			FocusBorder.BorderThickness = new Thickness(1);
		}

		private void OnLostFocus(object sender, RoutedEventArgs e)
		{
			FocusBorder.BorderThickness = new Thickness(0);
		}
	}
}
