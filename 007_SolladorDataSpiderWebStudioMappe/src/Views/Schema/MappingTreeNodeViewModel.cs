/*
 * Models one node of a mapping tree that is displayed as a flat list of rows. Each node owns an
 * observable list of children and keeps a back-reference to its parent. Adding, inserting, moving
 * or removing children fires the list's change handler, which renumbers RowIndex across the tree.
 * Visible nodes get consecutive rows, and nodes under a collapsed ancestor share that ancestor's
 * row. Expanding or collapsing a node renumbers the same way. Selection changes are raised as
 * events on every ancestor up to the root, and Dispose tears down the subtree and its
 * subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using static Sollador.DataSpider.WebStudio.Mapper.Models.MappingIOModel;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    public class MappingTreeNodeViewModel : INotifyPropertyChanged, INotifyCollectionChanged, IEnumerable<MappingTreeNodeViewModel>, IDisposable
    {
        /// <summary>
        /// Children are owned by this node: DisposeChild and Clear dispose what they remove, and
        /// every change to this list runs OnCollectionChanged to renumber rows.
        /// </summary>
        private readonly ObservableCollection<MappingTreeNodeViewModel> children = new ObservableCollection<MappingTreeNodeViewModel>();
        private readonly ObservableCollection<IMenuItemViewModel> commandItems = new ObservableCollection<IMenuItemViewModel>();
        private readonly MappingTreeNodeViewModel parent;
        private readonly InputOutput inputOutput;

        private string defaultLabel;
        private string openedIconUri;
        private string closedIconUri;
        private bool expanded;
        private int rowIndex;
        private bool isSelected;
        /// <summary>
        /// Nodes start visible; neither the row numbering nor Rows consults this flag.
        /// </summary>
        private bool isVisible = true;
        private DropPosition dropPosition;
        /// <summary>
        /// Created lazily by Rows and then reused; it holds no snapshot, so each enumeration
        /// reflects the tree as it is at that moment.
        /// </summary>
        private RowsIterator rows;

        /// <summary>
        /// Events start with an empty delegate so they can be raised without a null check; Dispose
        /// resets them the same way to drop every subscriber.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public event NotifyCollectionChangedEventHandler CollectionChanged = delegate { };
        public event EventHandler<MapperTreeItemSelectionEventArgs> SelectionChanged = delegate { };

        /// <summary>
        /// The root has no parent and an empty label, and it keeps RowIndex 0 because the numbering
        /// only assigns indices to descendants.
        /// </summary>
        public static MappingTreeNodeViewModel CreateRootNode(InputOutput inputOutput)
        {
            return new MappingTreeNodeViewModel(null, inputOutput);
        }

        /// <summary>
        /// An index below zero (the default -1) appends, and any other index inserts at that
        /// position. Rows are renumbered from this node afterwards.
        /// </summary>
        public MappingTreeNodeViewModel CreateChildNode(string label, int index = -1)
        {
            var node = new MappingTreeNodeViewModel(this, inputOutput, label);
            AddChildNode(this, index, node);
            return node;
        }

        public event EventHandler Disposed = delegate { };

        protected MappingTreeNodeViewModel(MappingTreeNodeViewModel parent, InputOutput inputOutput, string defaultLabel = "")
        {
            this.parent = parent;
            this.defaultLabel = defaultLabel;
            this.inputOutput = inputOutput;

            children.CollectionChanged += OnCollectionChanged;
        }

        #region IDisposable 멤버

        /// <summary>
        /// Children are disposed but stay in the list, and the collection handler is detached only
        /// after that loop. Disposed is raised after the other events have been reset, then
        /// replaced by an empty delegate, so a second Dispose reaches none of the earlier
        /// subscribers.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (var child in children)
            {
                child.Dispose();
            }
            children.CollectionChanged -= OnCollectionChanged;

            PropertyChanged = delegate { };
            CollectionChanged = delegate { };
            SelectionChanged = delegate { };
            commandItems.Clear();

            Disposed(this, EventArgs.Empty);
            Disposed = delegate { };

            GC.SuppressFinalize(this);
        }

        #endregion

        public ObservableCollection<MappingTreeNodeViewModel> Children
        {
            get { return children; }
        }

        public ObservableCollection<IMenuItemViewModel> CommandItems
        {
            get { return commandItems; }
        }

        public InputOutput InputOutput
        {
            get { return inputOutput; }
        }

        public virtual string Label
        {
            get { return defaultLabel; }
        }

        /// <summary>
        /// Getting picks the opened or closed icon by IsExpanded; setting assigns the same URI to
        /// both states.
        /// </summary>
        public virtual string ImageUri
        {
            get
            {
                return IsExpanded ? openedIconUri : closedIconUri;
            }
            set
            {
                openedIconUri = value;
                closedIconUri = value;
            }
        }

        public string OpenedIconUri
        {
            get { return openedIconUri; }
            set { openedIconUri = value; }
        }

        public string ClosedIconUri
        {
            get { return closedIconUri; }
            set { closedIconUri = value; }
        }

        /// <summary>
        /// Expansion changes how many rows are visible below this node, so rows are renumbered
        /// before notifying. ImageUri is notified too because its getter depends on this flag.
        /// </summary>
        public bool IsExpanded
        {
            get { return expanded; }
            set
            {
                if (expanded == value)
                    return;

                expanded = value;
                CalcRowIndex();
                NotifyPropertyChanged("IsExpanded");
                NotifyPropertyChanged("ImageUri");
            }
        }

        public virtual bool IsEditable
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsCopyable
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsVisible
        {
            get 
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
                NotifyPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Position among the parent's children, found by a linear search; the root reports 0, and
        /// a node no longer in its parent's list gets -1 from IndexOf.
        /// </summary>
        public int Index
        {
            get { return parent == null ? 0 : parent.Children.IndexOf(this); }
        }

        /// <summary>
        /// Assigning always notifies and raises SelectionChanged up the ancestor chain, even when
        /// the value is unchanged.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                NotifyPropertyChanged("IsSelected");
                NotifySelectionChanged(this, isSelected);
            }
        }

        public virtual bool IsLinked
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsLoopLink
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsDraggable
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsDropTarget
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The root is row 0, and nodes below an expanded chain count up in depth-first order. A
        /// node hidden under a collapsed ancestor carries that ancestor's row.
        /// </summary>
        public int RowIndex
        {
            get
            {
                return rowIndex;
            }
            private set
            {
                if (rowIndex == value)
                    return;

                rowIndex = value;
                NotifyPropertyChanged("RowIndex");
            }
        }

        /// <summary>
        /// Row of the last visible node in this subtree, so RowIndex through LastRowIndex is the
        /// span the subtree occupies. Example: an expanded node on row 3 with two leaf children on
        /// rows 4 and 5 gives 5; collapsed, it gives 3.
        /// </summary>
        public int LastRowIndex
        {
            get
            {
                if (Children.Count > 0 && IsExpanded)
                {
                    return Children[Children.Count - 1].LastRowIndex;
                }
                return RowIndex;
            }
        }

        public DropPosition DropPosition
        {
            get
            {
                return dropPosition;
            }
            set
            {
                if (dropPosition == value)
                    return;
                dropPosition = value;
                NotifyPropertyChanged("DropPosition");
            }
        }

        #region Tree

        public MappingTreeNodeViewModel Parent
        {
            get { return parent; }
        }

        public MappingTreeNodeViewModel this[int index]
        {
            get { return children[index]; }
        }

        /// <summary>
        /// Depth-first sequence of visible descendants, excluding this node itself. It is empty
        /// while this node is collapsed, and a collapsed child is yielded without its own
        /// descendants.
        /// </summary>
        public IEnumerable Rows
        {
            get { return rows ?? (rows = new RowsIterator(this)); }
        }

        public void Add(MappingTreeNodeViewModel child)
        {
            children.Add(child);
        }

        public void Insert(int index, MappingTreeNodeViewModel child)
        {
            children.Insert(index, child);
        }

        /// <summary>
        /// Removing first lets the change notification and renumbering run while the child is still
        /// live; the child is disposed afterwards.
        /// </summary>
        public void DisposeChild(MappingTreeNodeViewModel child)
        {
            children.Remove(child);
            child.Dispose();
        }

        /// <summary>
        /// Remove and Insert raise two collection changes, each renumbering rows, and index refers
        /// to the list after the removal. A child that isn't in the list is simply inserted.
        /// </summary>
        public void MoveTo(int index, MappingTreeNodeViewModel child)
        {
            children.Remove(child);
            children.Insert(index, child);
        }

        /// <summary>
        /// Always takes the front child, so the loop ends once the list is empty, disposing each
        /// child on the way.
        /// </summary>
        public void Clear()
        {
            while (children.Count > 0)
            {
                DisposeChild(children[0]);
            }
        }

        /// <summary>
        /// True only if this node and every ancestor up to the root are expanded.
        /// </summary>
        public bool IsPathExpanded()
        {
            if (parent == null)
            {
                return IsExpanded;
            }

            return parent.IsPathExpanded() && IsExpanded;
        }

        /// <summary>
        /// Returns the node that stands for this one on screen: itself when all its ancestors are
        /// expanded, otherwise the collapsed ancestor nearest the root. Example: root expanded, A
        /// collapsed, B under A, C under B; C's call returns A. The root returns itself, and
        /// IsVisible plays no part.
        /// </summary>
        public MappingTreeNodeViewModel GetNearestVisibleParent()
        {
            if (parent == null)
            {
                return this;
            }

            bool needOwnerExpanded;
            var nearestParent = parent.GetNearestVisibleParent(out needOwnerExpanded);
            if (needOwnerExpanded)
            {
                return this;
            }
            return nearestParent;
        }

        /// <summary>
        /// Renumbers starting from this node's own RowIndex. Descendants count up if the node is
        /// expanded, or all take its row if it is collapsed. Later siblings, and later siblings of
        /// each ancestor, then continue the count through CalcSiblingRowIndex; nodes earlier in
        /// depth-first order keep their rows. Example: root expanded at 0 with A (collapsed, two
        /// children) and B gives A 1, both of A's children 1, and B 2.
        /// </summary>
        public void CalcRowIndex()
        {
            var rowCount = RowIndex;
            if (IsExpanded)
            {
                foreach (MappingTreeNodeViewModel child in Children)
                {
                    child.CalcChildRowIndex(ref rowCount);
                }
            }
            else
            {
                foreach (MappingTreeNodeViewModel child in Children)
                {
                    child.SetChildRowIndex(rowCount);
                }
            }

            if (parent != null)
            {
                parent.CalcSiblingRowIndex(Index + 1, ref rowCount);
            }
        }

        /// <summary>
        /// Enumerates direct children only; Rows is the deep, expansion-aware walk.
        /// </summary>
        public IEnumerator<MappingTreeNodeViewModel> GetEnumerator()
        {
            foreach (var child in children)
            {
                yield return child;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Add and Insert already renumber through OnCollectionChanged, starting from parent's
        /// parent; the closing call renumbers once more from parent's own row.
        /// </summary>
        protected static void AddChildNode(MappingTreeNodeViewModel parent, int index, MappingTreeNodeViewModel child)
        {
            if (index < 0)
            {
                parent.Add(child);
            }
            else
            {
                parent.Insert(index, child);
            }
            parent.CalcRowIndex();
        }


        protected void NotifyPropertyChanged(string name)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Renumbering starts at this node's parent, so this node's own row and its later siblings
        /// are recomputed too; the root starts at itself. Subscribers receive the original change
        /// args, with this node as sender.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (parent != null)
            {
                parent.CalcRowIndex();
            }
            else
            {
                CalcRowIndex();
            }
            CollectionChanged(this, e);
        }

        /// <summary>
        /// The out flag reports whether the returned node is expanded. A node becomes the answer
        /// only when the chain above resolves to its expanded parent; otherwise the answer from
        /// above is passed on with false.
        /// </summary>
        private MappingTreeNodeViewModel GetNearestVisibleParent(out bool expanded)
        {
            if (parent == null)
            {
                expanded = this.expanded;
                return this;
            }

            bool needOwnerExpanded;
            var nearestParent = parent.GetNearestVisibleParent(out needOwnerExpanded);
            if (!needOwnerExpanded)
            {
                expanded = false;
                return nearestParent;
            }

            expanded = this.expanded;
            return this;
        }

        /// <summary>
        /// Continues the running count through children from startChildIndex onward, then climbs to
        /// the parent and resumes after this node, so every later node in depth-first order is
        /// renumbered.
        /// </summary>
        private void CalcSiblingRowIndex(int startChildIndex, ref int rowCount)
        {
            for (int i = startChildIndex; i < Children.Count; i++)
            {
                var child = Children[i];
                child.CalcChildRowIndex(ref rowCount);
            }

            if (parent != null)
            {
                parent.CalcSiblingRowIndex(Index + 1, ref rowCount);
            }
        }

        /// <summary>
        /// Pre-increments, so this node takes the row after the previous node's row.
        /// </summary>
        private void CalcChildRowIndex(ref int rowCount)
        {
            rowCount++;
            RowIndex = rowCount;

            if (IsExpanded)
            {
                foreach (MappingTreeNodeViewModel child in Children)
                {
                    child.CalcChildRowIndex(ref rowCount);
                }
            }
            else
            {
                foreach (MappingTreeNodeViewModel child in Children)
                {
                    child.SetChildRowIndex(rowCount);
                }
            }
        }

        /// <summary>
        /// Puts a whole hidden subtree onto one row, whatever the expansion state of the nodes
        /// inside it.
        /// </summary>
        private void SetChildRowIndex(int rowIndex)
        {
            RowIndex = rowIndex;
            foreach (var child in children)
            {
                child.SetChildRowIndex(rowIndex);
            }
        }

        /// <summary>
        /// Recurses to the root first, so the root raises SelectionChanged first, then each lower
        /// ancestor, and this node last. Every event carries the node whose selection changed.
        /// </summary>
        private void NotifySelectionChanged(MappingTreeNodeViewModel nodeViewModel, bool isSelected)
        {
            if (parent != null)
            {
                parent.NotifySelectionChanged(nodeViewModel, isSelected);
            }

            SelectionChanged(this, new MapperTreeItemSelectionEventArgs(nodeViewModel, isSelected));
        }

        private class RowsIterator : IEnumerable
        {
            private readonly MappingTreeNodeViewModel self;

            public RowsIterator(MappingTreeNodeViewModel self)
            {
                this.self = self;
            }

            /// <summary>
            /// Yields each child followed by that child's own Rows, which stays empty if the child
            /// is collapsed.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                if (self.IsExpanded)
                {
                    foreach (var child in self)
                    {
                        var childViewModel = (MappingTreeNodeViewModel)child;
                        yield return childViewModel;
                        foreach (object row in childViewModel.Rows)
                        {
                            yield return (MappingTreeNodeViewModel)row;
                        }
                    }
                }
            }
        }
    }
}
