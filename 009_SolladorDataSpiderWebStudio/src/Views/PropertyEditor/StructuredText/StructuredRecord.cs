/*
 * Models a record node in a structured-text tree editor. It sits under a record container, accepts
 * only StructuredField children, and raises PropertyChanged, IsExpandedChanged and ChildrenChanged
 * so bound views can refresh. Its path comes from its name and parent through
 * StructuredTextUtil.CreatePath. Once OnInitializeFinished has run, changing Name, Parent or Path
 * recomputes that path and re-derives each child's path. Before that call the setters only store
 * values, so construction can set them in any order without cascading.
 */
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Sollador.DataSpider.Framework.Assertion;
    using Sollador.DataSpider.Framework.Util;
    using Sollador.DataSpider.WebStudio.Models.StructuredText;
    using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;

    public class StructuredRecord : IFieldContainer, IRepeatableNode
    {
        public event EventHandler<ChildrenChangedEventArgs> ChildrenChanged;

        public event EventHandler IsExpandedChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        private readonly StructuredTextType type;

        /// <summary>
        /// Not readonly because Clone swaps in a freshly built collection on the copy.
        /// </summary>
        private ObservableCollection<ITreeNode> children =
            new ObservableCollection<ITreeNode>();

        private string path;

        private string name;

        private ITreeNode parent;

        private bool expanded;

        private bool selected;

        /// <summary>
        /// Until set, the Name, Parent and Path setters skip path recomputation.
        /// </summary>
        private bool initialized;

        public StructuredRecord(StructuredTextType type)
        {
            this.type = type;
        }

        /// <summary>
        /// Names the record with a default that avoids the parent's existing child names, makes it
        /// repeat without limit, and marks it required only in Write mode. The path is computed
        /// once, after Parent is set. OnInitializeFinished comes last so that none of the setters
        /// above cascade on a half-built record.
        /// </summary>
        public static StructuredRecord NewRecord(StructuredTextType type, IRecordContainer parent, OperationMode mode)
        {
            StructuredRecord record = new StructuredRecord(type);
            record.Name = new NamingManager(StructuredTextUtil.GetChildNames(parent)).NewName(StructuredTextStrings.RecordNameDefault);
            record.Parent = parent;
            record.IsUnlimited = true;
            record.IsRequired = mode == OperationMode.Write;
            record.Path = StructuredTextUtil.CreatePath(record);
            record.OnInitializeFinished();
            return record;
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
            get { return this.path; }
            // Once initialized, each child's path is re-derived from the new value; before that,
            // children keep whatever path they had.
            set
            {
                this.path = value;
                this.OnPropertyChanged("Path");

                if (this.initialized)
                {
                    foreach (ITreeNode child in this.Children)
                    {
                        child.Path = StructuredTextUtil.CreatePath(child);
                    }
                }
            }
        }

        public string Name
        {
            get { return this.name; }
            // After initialization a rename recomputes this record's path, and that Path set also
            // refreshes the children's paths.
            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");

                if (this.initialized)
                {
                    this.Path = StructuredTextUtil.CreatePath(this);
                }
            }
        }

        public string ImageUri
        {
            get { return "/WebStudio.Studio;component/Images/StructuredRecord_small.png"; }
        }

        public ITreeNode Parent
        {
            get { return this.parent; }
            set
            {
                // Parent must be non-null and an IRecordContainer.
                Assert.NotNull(value, "Parent");
                Assert.IsTrue(value is IRecordContainer, "(parent is IRecordContainer)");
                this.parent = value;
                if (this.initialized)
                {
                    this.Path = StructuredTextUtil.CreatePath(this);
                }
            }
        }

        public IEnumerable<ITreeNode> Children
        {
            get { return this.children; }
        }

        public bool IsExpanded
        {
            get { return this.expanded; }
            // Events fire only on an actual change. Every set to true, even when already expanded,
            // opens the parent as well, so the ancestors open in turn; this needs Parent to be
            // set.
            set
            {
                if (this.expanded != value)
                {
                    this.expanded = value;
                    this.OnPropertyChanged("IsExpanded");
                    this.OnIsExpandedChanged();
                }

                // 親が折り畳まれていた場合は開く。
                if (this.expanded)
                {
                    this.Parent.IsExpanded = true;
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
        /// Only StructuredField children pass AssertChild, and a field refused by CanAdd is
        /// silently ignored. The child is renamed to be unique here and reparented before it joins
        /// the collection. The start point is reset before ChildrenChanged fires, so listeners see
        /// the final state.
        /// </summary>
        public void Add(ITreeNode child)
        {
            AssertChild(child);
            if (this.CanAdd(child))
            {
                child.Name = StructuredTextUtil.NewName(this, child);
                child.Parent = this;
                this.children.Add(child);
                StructuredTextUtil.ResetStartPoint(this);
                this.OnChildrenChanged(ChildrenChangedAction.Add);
            }
        }

        /// <summary>
        /// Same steps as Add but at index; ObservableCollection.Insert throws
        /// ArgumentOutOfRangeException when index is outside 0..Count.
        /// </summary>
        public void Insert(int index, ITreeNode child)
        {
            AssertChild(child);

            if (this.CanAdd(child))
            {
                child.Name = StructuredTextUtil.NewName(this, child);
                child.Parent = this;
                this.children.Insert(index, child);
                StructuredTextUtil.ResetStartPoint(this);
                this.OnChildrenChanged(ChildrenChangedAction.Add);
            }
        }

        /// <summary>
        /// When the child is not present this returns false, with no start-point reset and no
        /// event.
        /// </summary>
        public bool Remove(ITreeNode child)
        {
            AssertChild(child);
            bool removed = this.children.Remove(child);
            if (removed)
            {
                StructuredTextUtil.ResetStartPoint(this);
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
        /// Deep-copies the subtree. Path, name, parent, expanded and selected are written straight
        /// to fields, so no setter cascade or event runs. Each child is cloned and reparented to
        /// the copy. The copy points at the same parent but is not added to it, and
        /// OnInitializeFinished makes it initialized even if the original was not.
        /// </summary>
        public ITreeNode Clone()
        {
            StructuredRecord clone = new StructuredRecord(this.StructuredTextType)
            {
                IsUnlimited = this.IsUnlimited,
                Occurrence = this.Occurrence,
                IsRequired = this.IsRequired
            };
            clone.path = this.Path;
            clone.name = this.Name;
            clone.parent = this.Parent;
            clone.expanded = this.IsExpanded;
            clone.selected = this.IsSelected;

            List<ITreeNode> children = new List<ITreeNode>();
            ITreeNode cloneItem;

            foreach (ITreeNode item in this.Children)
            {
                cloneItem = item.Clone();
                cloneItem.Parent = clone;
                children.Add(cloneItem);
            }

            clone.children = new ObservableCollection<ITreeNode>(children);
            clone.OnInitializeFinished();
            return clone;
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

        public bool IsUnlimited { get; set; }

        public int Occurrence { get; set; }

        public bool IsRequired { get; set; }

        /// <summary>
        /// Constant fields may repeat. Any other field is refused when
        /// StructuredTextUtil.ContainsLinkId finds its LinkId already in this record; the cast
        /// relies on AssertChild having run first.
        /// </summary>
        private bool CanAdd(ITreeNode child)
        {
            StructuredField f = (StructuredField)child;

            if (f.CreatedAs == CreatedAs.Constant)
            {
                return true;
            }

            return !StructuredTextUtil.ContainsLinkId(this, f.LinkId);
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
        /// Rejects null and anything that is not a StructuredField.
        /// </summary>
        private static void AssertChild(ITreeNode child)
        {
            Assert.NotNull(child, "Child");
            Assert.IsTrue(child is StructuredField, "(child is StructuredField)");
        }
    }
}
