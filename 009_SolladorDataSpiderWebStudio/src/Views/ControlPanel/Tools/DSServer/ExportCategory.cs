/*
 * Models one node of a tri-state check tree for choosing what to export: a category holds
 * subcategories and export items, and its IsChecked is true, false, or null for a mixed state.
 * Setting a category pushes the value down through every subcategory and, when the value is not
 * null, onto each category's items. It then recomputes each ancestor from that ancestor's
 * subcategories. When an item changes, it raises IsCheckedChanged; the owning category recomputes
 * its own state from its items and walks up the Parent chain. Parent is set by Add, so the upward
 * walk reaches only categories attached through Add.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    public class ExportCategory : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public event EventHandler IsCheckedChanged = delegate { };

        private readonly CategoryId id;
        private readonly string name;
        private readonly string imageUri;
        private readonly List<ExportCategory> subcategoryList;
        private readonly List<IExportItem> exportItemList;
        /// <summary>
        /// Null means the children disagree. Null can also be set directly, and then the items are
        /// left untouched.
        /// </summary>
        private bool? isChecked;
        private bool isExpanded;

        public ExportCategory(CategoryId id, string name, string imageUri)
        {
            Assert.NotNullNorBlank(name, "Name");
            Assert.NotNullNorBlank(imageUri, "ImageUri");

            this.id = id;
            this.name = name;
            this.imageUri = imageUri;
            this.subcategoryList = new List<ExportCategory>();
            this.exportItemList = new List<IExportItem>();

            // Categories start checked and expanded. Items from ExportItemBase also start checked,
            // so a new tree is consistent.
            this.isChecked = true;
            this.isExpanded = true;
        }

        /// <summary>
        /// Add(ExportCategory) sets this. It is null for a root, which is where BubbleUp stops.
        /// </summary>
        public ExportCategory Parent
        {
            get;
            set;
        }

        public CategoryId Id
        {
            get
            {
                return this.id;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public string ImageUri
        {
            get
            {
                return this.imageUri;
            }
        }

        public bool? IsChecked
        {
            get 
            {
                return isChecked;
            }

            set
            {
                // The guard compares only this category's own value. Once it passes, descendants
                // and ancestors are rewritten even if they already matched.
                if (isChecked != value)
                {
                    SetIsChecked(value);
                    BubbleDown(IsChecked);
                    BubbleUp(IsChecked);
                }
            }
        }

        public bool IsExpanded
        {
            get 
            {
                return isExpanded;
            }

            set
            {
                if (isExpanded != value)
                {
                    isExpanded = value;
                    NotifyPropertyChanged("IsExpanded");
                }
            }
        }

        public ExportCategory[] Subcategories
        {
            get
            {
                // Each call returns a new array, so callers cannot change the internal list
                // through it.
                return this.subcategoryList.ToArray();
            }
        }

        public IExportItem[] ExportItems
        {
            get
            {
                return this.exportItemList.ToArray();
            }
        }

        public void Add(ExportCategory category)
        {
            Assert.NotNull(category, "ExportCategory");
            category.Parent = this;
            this.subcategoryList.Add(category);
        }

        public void Add(IExportItem exportItem)
        {
            Assert.NotNull(exportItem, "ExportItem");
            // The category listens to each item, so toggling one item can make this category and
            // its ancestors mixed.
            exportItem.IsCheckedChanged += ExportItem_IsCheckedChanged;
            exportItemList.Add(exportItem);
        }

        /// <summary>
        /// This aggregates this category's items only, not its subcategories. Example: with items
        /// true, true and false, where the false one just changed, the loop finds a true item that
        /// differs, so the category becomes null. If all three end up true, the category becomes
        /// true.
        /// </summary>
        private void ExportItem_IsCheckedChanged(object sender, EventArgs e)
        {
            IExportItem exporItem = (IExportItem)sender;
            bool? isChecked = exporItem.IsChecked;
            foreach (IExportItem item in exportItemList)
            {
                if (item != exporItem && item.IsChecked != exporItem.IsChecked)
                {
                    isChecked = null;
                    break;
                }
            }

            SetIsChecked(isChecked);
            BubbleUp(isChecked);
        }

        /// <summary>
        /// Writes the value into every descendant, null included. SetIsChecked then leaves a null
        /// descendant's items as they were.
        /// </summary>
        private void BubbleDown(bool? value)
        {
            foreach (ExportCategory category in subcategoryList)
            {
                category.SetIsChecked(value);
                category.BubbleDown(value);
            }
        }

        /// <summary>
        /// Recomputes the parent from its subcategories: if every sibling equals the value, the
        /// parent takes it, otherwise the parent becomes null. The parent's own items are not
        /// consulted, although SetIsChecked then writes a non-null result onto them. Recursion ends
        /// at the root, whose Parent is null.
        /// </summary>
        private void BubbleUp(bool? value)
        {
            if (Parent != null)
            {
                bool? isChecked = value;
                foreach (ExportCategory category in Parent.subcategoryList)
                {
                    if (category.IsChecked != value)
                    {
                        isChecked = null;
                        break;
                    }
                }
                Parent.SetIsChecked(isChecked);
                Parent.BubbleUp(isChecked);
            }
        }

        /// <summary>
        /// Raises both notifications without checking for a change. For ExportItemBase items, each
        /// item whose value actually changes raises IsCheckedChanged, which re-enters
        /// ExportItem_IsCheckedChanged on this category while this loop is still running.
        /// </summary>
        private void SetIsChecked(bool? value)
        {
            isChecked = value;
            NotifyPropertyChanged("IsChecked");
            NotifyIsCheckedChanged();

            if (value != null)
            {
                foreach (IExportItem item in exportItemList)
                {
                    item.IsChecked = value.Value;
                }
            }
        }

        private void NotifyIsCheckedChanged()
        {
            IsCheckedChanged(this, EventArgs.Empty);
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
