/*
 * Hosts the project explorer's tree of workspace items and keeps a bindable SelectedItem in step
 * with the tree's active node in both directions. Setting the property runs a recursive search for
 * the matching node and activates it. A change of active node goes to the view model's
 * SelectWorkspaceItem. Key and mouse handlers turn F2 into rename mode, Delete into the view
 * model's delete command, and a double click into expand or collapse plus opening the item. Drag
 * handlers split each drop target into thirds and record a Before, Into or After position on the
 * target item, which the drop handler turns into a move and then resets.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Infragistics.Controls.Menus;
using Infragistics.DragDrop;
using DragDropEventArgs = Infragistics.DragDrop.DragDropEventArgs;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer
{
    public partial class ExplorerTreeView : XamDataTree, IDisposable
    {
        /// <summary>
        /// Registered so SelectedItem can be a binding target; the getter reads the active node
        /// rather than this stored value, so the callback is what pushes a new value into the tree.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(ExplorerTreeView),
                                        new PropertyMetadata(null, PropertyChangedCallback));

        /// <summary>
        /// Turns the text blocks' separate left-button down and up events into DoubleClick events;
        /// it is built with this tree and 500.
        /// </summary>
        private readonly MouseClickManager mouseClickManager;

        public ExplorerTreeView()
        {
            InitializeComponent();

            this.mouseClickManager = new MouseClickManager(this, 500);
            this.mouseClickManager.DoubleClick += this.OnItemDoubleClick;

            this.KeyDown += this.OnKeyDown;

            // Active-node changes flow out to the view model through OnSelectedItemChanged.
            this.ActiveNodeChanged += this.OnSelectedItemChanged;

            this.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 168, 168, 168));
        }

        public object SelectedItem
        {
            get
            {
                if (this.ActiveNode == null)
                {
                    return null;
                }
                return this.ActiveNode.Data;
            }
            set
            {
                this.SetValue(ExplorerTreeView.SelectedItemProperty, value);
            }
        }

        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var @this = (ExplorerTreeView)d;
            // Nothing is done when the value is unchanged, or when the active node already holds
            // the new data, so an already active node is not reselected.
            if (e.NewValue == e.OldValue)
            {
                return;
            }
            if (@this.ActiveNode != null && @this.ActiveNode.Data == e.NewValue)
            {
                return;
            }
            // A null value clears both the selection and the active node.
            if (e.NewValue == null)
            {
                @this.SelectionSettings.SelectedNodes.Clear();
                @this.ActiveNode = null;
            }
            else
            {
                // If no node holds the data, nothing changes and the previous selection stays.
                var correspondingNode = FindNode(@this.Nodes, e.NewValue);
                if (correspondingNode != null)
                {
                    @this.SelectionSettings.SelectedNodes.Clear();
                    @this.SelectionSettings.SelectedNodes.Add(correspondingNode);
                    @this.ActiveNode = correspondingNode;
                }
            }
        }

        /// <summary>
        /// Compares Data by reference, one level at a time: all nodes of a level are checked before
        /// descending into each node's children in order. With roots A (child A1) and B, a search
        /// for A1 checks A and B, then recurses into A and finds A1. It returns null when no depth
        /// matches.
        /// </summary>
        private static XamDataTreeNode FindNode(XamDataTreeNodesCollection nodes, object data)
        {
            var matchedNode = nodes.FirstOrDefault(node => node.Data == data);
            if (matchedNode != null)
            {
                return matchedNode;
            }
            foreach (XamDataTreeNode node in nodes)
            {
                matchedNode = FindNode(node.Nodes, data);
                if (matchedNode != null)
                {
                    return matchedNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Detaches the three handlers attached in the constructor and drops the data context.
        /// </summary>
        public void Dispose()
        {
            this.mouseClickManager.DoubleClick -= this.OnItemDoubleClick;
            this.KeyDown -= this.OnKeyDown;
            this.ActiveNodeChanged -= this.OnSelectedItemChanged;
            this.DataContext = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Reads DataContext as ExplorerTreeViewModel; the key, selection, double-click and drag
        /// handlers all depend on it.
        /// </summary>
        public ExplorerTreeViewModel ViewModel
        {
            get { return this.CastDataContext<ExplorerTreeViewModel>(); }
        }

        private void OnKeyDown(object s, KeyEventArgs e)
        {
            // F2 only starts editing when the selection is a WorkspaceItemViewModel, while Delete
            // runs the command with a null parameter whatever the selection.
            if (e.Key == Key.F2 && this.SelectedItem is WorkspaceItemViewModel)
            {
                var model = (WorkspaceItemViewModel)this.SelectedItem;
                model.IsEditing = true;
            }
            if (e.Key == Key.Delete)
            {
                this.ViewModel.DeleteCommand.Execute(null);
            }
        }

        private void OnSelectedItemChanged(object sender, ActiveNodeChangedEventArgs activeNodeChangedEventArgs)
        {
            var selectedItem = activeNodeChangedEventArgs.NewActiveTreeNode;
            // Node data is cast to WorkspaceItemViewModel, so every node must hold one; a cleared
            // active node passes null.
            this.ViewModel.SelectWorkspaceItem(selectedItem == null ? null : (WorkspaceItemViewModel)selectedItem.Data);
        }

        private void OnItemDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The toggle runs before the checks below, so a double click expands or collapses even
            // when the item is not opened; no selection or an item still loading stops before
            // OpenWorkspaceItem.
            if (this.ActiveNode != null)
            {
                this.ActiveNode.IsExpanded = !this.ActiveNode.IsExpanded;
            }

            var workspaceItem = (WorkspaceItemViewModel)this.SelectedItem;
            if (workspaceItem == null || workspaceItem.IsLoading)
            {
                return;
            }

            this.ViewModel.OpenWorkspaceItem(workspaceItem);
        }

        /// <summary>
        /// The text blocks' button events feed the click manager, which decides when to raise
        /// DoubleClick.
        /// </summary>
        private void OnTextBlockMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.mouseClickManager.HandleMouseLeftButtonDown(sender, e);
        }

        private void OnTextBlockMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.mouseClickManager.HandleMouseLeftButtonUp(sender, e);
        }

        private void OnTextBlockMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Focuses the tree, selects the node under the pointer, then sets SelectedItem so the
            // property callback also makes that node active.
            this.Focus();

            var item = (TreeItemPanel)sender;
            var node = ((XamDataTreeNodeDataContext)item.DataContext).Node;
            node.IsSelected = true;

            var model = (WorkspaceItemViewModel)((XamDataTreeNodeDataContext)item.DataContext).Data;
            this.SelectedItem = model;
        }

        private void OnTextBlockEnteredEditMode(object sender, EventArgs e)
        {
            var item = (TreeItemPanel)sender;
            var node = ((XamDataTreeNodeDataContext)item.DataContext).Data;
            var model = (WorkspaceItemViewModel)node;
            // Adds the item's NameValidation to the panel each time the panel enters edit mode.
            item.AddNameValidator(model.NameValidation);
        }

        private void OnDragSourceDrop(object sender, DropEventArgs e)
        {
            // Only a drop from one panel onto a different panel moves anything; the position
            // recorded during DragOver picks the move.
            if (e.DragSource is TreeItemPanel && e.DropTarget is TreeItemPanel
                && e.DropTarget != e.DragSource)
            {
                var tip = (TreeItemPanel)e.DragSource;
                var sourceItem = (WorkspaceItemViewModel)((XamDataTreeNodeDataContext)tip.DataContext).Data;

                var dragTip = (TreeItemPanel)e.DropTarget;
                WorkspaceItemViewModel targetItem = (WorkspaceItemViewModel)((XamDataTreeNodeDataContext)dragTip.DataContext).Data;

                switch (targetItem.DropPosition)
                {
                    case DropPosition.Before:
                        this.ViewModel.MoveBefore(sourceItem, targetItem);
                        break;
                    case DropPosition.Into:
                        this.ViewModel.MoveInto(sourceItem, targetItem, false);
                        break;
                    case DropPosition.After:
                        this.ViewModel.MoveAfter(sourceItem, targetItem);
                        break;
                    case DropPosition.None:
                        break;
                    default:
                        // Any value outside the four known positions is rejected.
                        throw new InvalidOperationException(string.Format("Unknown DropPosition: {0}", targetItem.DropPosition));
                }

                // Reset so the position is not reused by a later drop.
                targetItem.DropPosition = DropPosition.None;
            }
        }

        private void OnDragSourceDragStart(object sender, DragDropStartEventArgs e)
        {
            // Drags that start on a ProjectItemViewModel are cancelled, so project nodes cannot be
            // moved.
            if (e.DragSource is TreeItemPanel)
            {
                var tip = (TreeItemPanel)e.DragSource;
                var item = ((XamDataTreeNodeDataContext)tip.DataContext).Data;
                if (item is ProjectItemViewModel)
                {
                    e.Cancel = true;
                }
            }
        }

        private void OnDragSourceDragOver(object sender, DragDropMoveEventArgs e)
        {
            if (e.DragSource is TreeItemPanel && e.DropTarget is TreeItemPanel
                && e.DropTarget != e.DragSource)
            {
                var tip = (TreeItemPanel)e.DragSource;
                var sourceItem = (WorkspaceItemViewModel)((XamDataTreeNodeDataContext)tip.DataContext).Data;

                var dragTip = (TreeItemPanel)e.DropTarget;
                WorkspaceItemViewModel targetItem = (WorkspaceItemViewModel)((XamDataTreeNodeDataContext)dragTip.DataContext).Data;

                // The target's height is split into thirds. With a height of 30, Y below 10 means
                // Before, 10 up to 20 means Into, and 20 or more means After. A zone is recorded
                // only if the target allows that move; otherwise the previous DropPosition stays.
                Point p = e.GetPosition(dragTip);
                var height = dragTip.RenderSize.Height;
                if (p.Y < height / 3)
                {
                    if (targetItem.CanMoveBefore(sourceItem))
                    {
                        targetItem.DropPosition = DropPosition.Before;
                    }
                }
                else if (p.Y < height / 3 * 2)
                {
                    if (targetItem.CanMoveInto(sourceItem))
                    {
                        targetItem.DropPosition = DropPosition.Into;
                    }
                }
                else
                {
                    if (targetItem.CanMoveAfter(sourceItem))
                    {
                        targetItem.DropPosition = DropPosition.After;
                    }
                }
            }
        }

        private void OnDragSourceDragLeave(object sender, DragDropEventArgs e)
        {
            // Leaving a panel clears its recorded position, so a target the pointer has left is
            // not still marked.
            if (e.DropTarget is TreeItemPanel)
            {
                var tip = (TreeItemPanel)e.DropTarget;
                var item = (WorkspaceItemViewModel)((XamDataTreeNodeDataContext)tip.DataContext).Data;
                item.DropPosition = DropPosition.None;
            }
        }

    }
}
