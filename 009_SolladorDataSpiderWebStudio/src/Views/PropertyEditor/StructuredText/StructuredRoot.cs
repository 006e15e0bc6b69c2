/*
 * Models the fixed top node of a structured-text tree. It has no parent, the constant path "/" and
 * a display name from resources, and setting Path, Name or Parent throws NotSupportedException, as
 * does Clone. It accepts only StructuredGroup and StructuredRecord children: Add and Insert rename
 * each child to be unique among the root's children, make the root its parent and raise
 * ChildrenChanged. Unlike StructuredRecord, it does no link-id check and no start-point reset.
 */
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Sollador.DataSpider.Framework.Assertion;
    using Sollador.DataSpider.WebStudio.Models.StructuredText;
    using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;

    public class StructuredRoot : IRootNode, IRecordContainer
    {
        public event EventHandler<ChildrenChangedEventArgs> ChildrenChanged;

        public event EventHandler IsExpandedChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        private readonly StructuredTextType type;

        /// <summary>
        /// Readonly, since the root is never cloned and the collection is never replaced.
        /// </summary>
        private readonly ObservableCollection<ITreeNode> children =
            new ObservableCollection<ITreeNode>();

        private bool expanded;

        private bool selected;

        /// <summary>
        /// Only guards against a second OnInitializeFinished call; no setter here depends on it.
        /// </summary>
        private bool initialized;

        public StructuredRoot(StructuredTextType type)
        {
            this.type = type;
        }

        public StructuredTextType StructuredTextType
        {
            get { return this.type; }
        }

        public TreeType TreeType
        {
            get { return TreeType.Structured; }
        }

        public string Path
        {
            get { return "/"; }
            // Always "/" for the root; any attempt to change it throws.
            set { throw new NotSupportedException(string.Format("Setting path is not supported on {0} instance.", this.GetType().Name)); }
        }

        public string Name
        {
            get { return StructuredTextStrings.StructureRootDisplay; }
            set { throw new NotSupportedException(string.Format("Setting name is not supported on {0} instance.", this.GetType().Name)); }
        }

        public string ImageUri
        {
            get { return "/WebStudio.Studio;component/Images/StructuredRoot_small.png"; }
        }

        /// <summary>
        /// Null marks the top of the tree; StructuredRecord.IsExpanded walks up through Parent and
        /// stops here.
        /// </summary>
        public ITreeNode Parent
        {
            get { return null; }
            set { throw new NotSupportedException(string.Format("Setting parent is not supported on {0} instance.", this.GetType().Name)); }
        }

        public IEnumerable<ITreeNode> Children
        {
            get { return this.children; }
        }

        public bool IsExpanded
        {
            get { return this.expanded; }
            // Unlike a record, this does not touch Parent, which ends the upward chain of
            // expansion.
            set
            {
                if (this.expanded != value)
                {
                    this.expanded = value;
                    this.OnPropertyChanged("IsExpanded");
                    this.OnIsExpandedChanged();
                }
            }
        }

        public bool IsSelected
        {
            get { return this.selected; }
            set
            {
                if (this.selected != value)
                {
                    this.selected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsInitialized
        {
            get { return this.initialized; }
        }

        /// <summary>
        /// Unlike StructuredRecord.Add, nothing refuses a child here: every group or record that
        /// passes AssertChild is renamed, reparented and appended.
        /// </summary>
        public void Add(ITreeNode child)
        {
            AssertChild(child);
            child.Name = StructuredTextUtil.NewName(this, child);
            child.Parent = this;
            this.children.Add(child);
            this.OnChildrenChanged(ChildrenChangedAction.Add);
        }

        /// <summary>
        /// ObservableCollection.Insert throws ArgumentOutOfRangeException when index is outside
        /// 0..Count; the child's Name and Parent have already been changed by then.
        /// </summary>
        public void Insert(int index, ITreeNode child)
        {
            AssertChild(child);
            child.Name = StructuredTextUtil.NewName(this, child);
            child.Parent = this;
            this.children.Insert(index, child);
            this.OnChildrenChanged(ChildrenChangedAction.Add);
        }

        /// <summary>
        /// Returns false and raises nothing when the child is not present.
        /// </summary>
        public bool Remove(ITreeNode child)
        {
            AssertChild(child);
            bool removed = this.children.Remove(child);
            if (removed)
            {
                this.OnChildrenChanged(ChildrenChangedAction.Remove);
            }
            return removed;
        }

        public int IndexOf(ITreeNode child)
        {
            AssertChild(child);
            return this.children.IndexOf(child);
        }

        /// <summary>
        /// Cloning the whole tree is not supported from the root; only nodes below it can be
        /// cloned.
        /// </summary>
        public ITreeNode Clone()
        {
            throw new NotSupportedException(string.Format("Clone is not supported on {0} instance.", this.GetType().Name));
        }

        /// <summary>
        /// One-way switch; a second call throws InvalidOperationException.
        /// </summary>
        public void OnInitializeFinished()
        {
            if (this.initialized)
            {
                throw new InvalidOperationException("OnInitializeFinished() called twice.");
            }
            
            this.initialized = true;

        }

        private void OnChildrenChanged(ChildrenChangedAction action)
        {
            if (this.ChildrenChanged != null)
            {
                this.ChildrenChanged(this, new ChildrenChangedEventArgs(action));
            }
        }

        private void OnIsExpandedChanged()
        {
            if (this.IsExpandedChanged != null)
            {
                this.IsExpandedChanged(this, EventArgs.Empty);
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Rejects null and anything other than a StructuredGroup or StructuredRecord, so fields
        /// cannot sit directly under the root.
        /// </summary>
        private static void AssertChild(ITreeNode child)
        {
            Assert.NotNull(child, "Child");
            Assert.IsTrue(
                child is StructuredGroup || child is StructuredRecord,
                "(child is StructuredGroup || child is StructuredRecord)");
        }
    }
}
