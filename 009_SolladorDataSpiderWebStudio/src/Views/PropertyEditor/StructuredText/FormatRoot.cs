/*
 * Serves as the parentless root node of the format tree for one structured-text type, holding
 * StructuredField children in an ObservableCollection that a bound tree view can follow. Add and
 * Insert check each child with AssertChild and skip it silently when
 * StructuredTextUtil.ContainsLinkId reports its LinkId under this root. Otherwise they rename
 * Format-type children through StructuredTextUtil.NewName, set the child's Parent, store it and
 * raise ChildrenChanged. The setters of Path, Name and Parent throw NotSupportedException, and so
 * does Clone. IsExpanded and IsSelected raise their events only when the value really changes, and
 * OnInitializeFinished may run just once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class FormatRoot : IRootNode, IFieldContainer
    {
        /// <summary>
        /// Exposed directly through Children, so a view can bind to its collection notifications.
        /// Children enter only through Add and Insert, both guarded by AssertChild.
        /// </summary>
        private readonly ObservableCollection<ITreeNode> children = new ObservableCollection<ITreeNode>();
        private readonly StructuredTextType type;
        private bool expanded = false;
        private bool selected = false;
        /// <summary>
        /// Starts false and turns true once, in OnInitializeFinished; nothing resets it.
        /// </summary>
        private bool initialized = false;

        public FormatRoot(StructuredTextType type)
        {
            this.type = type;
        }

        public StructuredTextType StructuredTextType
        {
            get { return type; }
        }

        #region IRootNode メンバ

        public TreeType TreeType
        {
            // Fixed at Format for this root.
            get { return Views.PropertyEditor.StructuredText.TreeType.Format; }
        }

        #endregion

        #region ITreeNode メンバ

        public string Path
        {
            // The root sits at the top of the tree, so its path is the empty string.
            get { return string.Empty; }
            set { throw new NotSupportedException(string.Format("Setting path is not supported on {0} instance.", GetType().Name)); }
        }

        public string Name
        {
            // The display name is the localized column label and cannot be renamed.
            get { return StructuredTextStrings.ColumnLabel; }
            set { throw new NotSupportedException(string.Format("Setting name is not supported on {0} instance.", GetType().Name)); }
        }

        public string ImageUri
        {
            get { return "/WebStudio.Studio;component/Images/FormatRoot_small.png"; }
        }

        public ITreeNode Parent
        {
            // Always null, which marks this node as the top of the tree.
            get { return null; }
            set { throw new NotSupportedException(string.Format("Setting parent is not supported on {0} instance.", GetType().Name)); }
        }

        public IEnumerable<ITreeNode> Children
        {
            get { return children; }
        }

        /// <summary>
        /// On a real change, PropertyChanged is raised before IsExpandedChanged. Assigning the
        /// current value raises neither event.
        /// </summary>
        public bool IsExpanded
        {
            get { return expanded; }
            set
            {
                if (expanded != value)
                {
                    expanded = value;
                    OnPropertyChanged("IsExpanded");
                    OnIsExpandedChanged();
                }
            }
        }

        public bool IsSelected
        {
            get { return selected; }
            set
            {
                if (selected != value)
                {
                    selected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsInitialized
        {
            get { return initialized; }
        }

        public event EventHandler<ChildrenChangedEventArgs> ChildrenChanged;
        public event EventHandler IsExpandedChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Appends a child unless its LinkId is already present under this root. In that case the
        /// call returns without adding anything or raising ChildrenChanged.
        /// </summary>
        public void Add(ITreeNode child)
        {
            AssertChild(child);
            // The cast to StructuredField relies on AssertChild having just checked the type.
            if (!StructuredTextUtil.ContainsLinkId(this, ((StructuredField)child).LinkId))
            {
                if (child.TreeType == Views.PropertyEditor.StructuredText.TreeType.Format)
                {
                    // A Format-type child is renamed before it joins the collection, so NewName
                    // sees only the existing siblings.
                    child.Name = StructuredTextUtil.NewName(this, child);
                }

                // Parent is assigned before the child is stored and before ChildrenChanged fires,
                // so handlers already see the link.
                child.Parent = this;
                children.Add(child);
                OnChildrenChanged(ChildrenChangedAction.Add);
            }
        }

        /// <summary>
        /// Behaves like Add but places the child at index. An index outside 0 to Count makes the
        /// collection's Insert throw ArgumentOutOfRangeException.
        /// </summary>
        public void Insert(int index, ITreeNode child)
        {
            AssertChild(child);
            if (!StructuredTextUtil.ContainsLinkId(this, ((StructuredField)child).LinkId))
            {
                if (child.TreeType == Views.PropertyEditor.StructuredText.TreeType.Format)
                {
                    child.Name = StructuredTextUtil.NewName(this, child);
                }

                child.Parent = this;
                children.Insert(index, child);
                OnChildrenChanged(ChildrenChangedAction.Add);
            }
        }

        /// <summary>
        /// Returns false and raises no event when the child is not in the collection.
        /// </summary>
        public bool Remove(ITreeNode child)
        {
            AssertChild(child);
            var ret = children.Remove(child);
            if (ret)
            {
                OnChildrenChanged(ChildrenChangedAction.Remove);
            }
            return ret;
        }

        public int IndexOf(ITreeNode child)
        {
            AssertChild(child);
            // Returns -1 when the child is absent.
            return children.IndexOf(child);
        }

        public ITreeNode Clone()
        {
            throw new NotSupportedException(string.Format("Clone is not supported on {0} instance.", GetType().Name));
        }

        /// <summary>
        /// One-shot: a second call throws InvalidOperationException and leaves the flag set.
        /// </summary>
        public void OnInitializeFinished()
        {
            if (initialized)
            {
                throw new InvalidOperationException("OnInitializeFinished() called twice.");
            }
            initialized = true;
        }
        #endregion

        private void OnChildrenChanged(ChildrenChangedAction action)
        {

            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a NullReferenceException. The other raise helpers follow the
            // same pattern.
            var h = ChildrenChanged;
            if (h != null)
            {
                h(this, new ChildrenChangedEventArgs(action));
            }
        }

        private void OnIsExpandedChanged()
        {
            var h = IsExpandedChanged;
            if (h != null)
            {
                h(this, EventArgs.Empty);
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            var h = PropertyChanged;
            if (h != null)
            {
                h(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Shared guard for every child operation: the child must be non-null and a
        /// StructuredField, checked through the framework Assert helpers.
        /// </summary>
        private static void AssertChild(ITreeNode child)
        {
            Assert.NotNull(child, "Child");
            Assert.IsTrue(child is StructuredField, "(child is StructuredField)");
        }
    }
}
