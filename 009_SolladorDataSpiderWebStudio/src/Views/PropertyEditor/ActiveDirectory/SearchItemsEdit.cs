/*
 * Connects an Active Directory search-item editor to its view model and keeps its list of items.
 * Three ICommand classes each forward Execute to one view model method (ToHiddenItem,
 * SetDefaultItem or OKButtonExecuted) and always report that they can run. Items parses a setting
 * string of the form "names:shownIndexes" into shown and hidden lists of Item. It keeps one pair
 * of lists for the current setting and another for the defaults. Item pairs a column position with
 * its name and orders by that position.
 */
using Sollador.DataSpider.WebStudio.Models.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Util;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.ActiveDirectory
{
    public class ToHiddenItemCommand : ICommand
    {
        private ActiveDirectorySearchItemsEditorViewModel viewModel;

        public ToHiddenItemCommand(ActiveDirectorySearchItemsEditorViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        #region ICommand メンバ

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Always true, so any control bound to this command is enabled at all times.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            viewModel.ToHiddenItem();
        }

        #endregion
    }

    public class SetDefaultItemCommand : ICommand
    {
        private ActiveDirectorySearchItemsEditorViewModel viewModel;

        public SetDefaultItemCommand(ActiveDirectorySearchItemsEditorViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        #region ICommand メンバ

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            viewModel.SetDefaultItem();
        }

        #endregion
    }

    public class OKCommand : ICommand
    {
        private ActiveDirectorySearchItemsEditorViewModel viewModel;

        public OKCommand(ActiveDirectorySearchItemsEditorViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        #region ICommand メンバ

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            viewModel.OKButtonExecuted();
        }

        #endregion
    }

    /// <summary>
    /// The current shown and hidden lists are observable so a bound view updates as items move
    /// between them. The default lists are plain lists that only hold the parsed defaults.
    /// </summary>
    public class Items : INotifyPropertyChanged
    {
        readonly List<Item> defaultHiddenItems = new List<Item>();
        readonly List<Item> defaultShownItems = new List<Item>();
        ObservableCollection<Item> hiddenItems = new ObservableCollection<Item>();
        ObservableCollection<Item> shownItems = new ObservableCollection<Item>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fills the existing observable collections in place, so the view is notified through the
        /// collections and HiddenItems/ShownItems raise no PropertyChanged here.
        /// </summary>
        public void InitItems(string settingItemValue)
        {
            InitListItems(settingItemValue, this.shownItems, this.hiddenItems);
        }

         public void InitDefaultItems(string defaultItemValue)
        {
            InitListItems(defaultItemValue, this.defaultShownItems, this.defaultHiddenItems);
        }

        public List<Item> DefaultHiddenItems
        {
            get { return defaultHiddenItems; }
        }

        public List<Item> DefaultShownItems
        {
            get { return defaultShownItems; }
        }

        /// <summary>
        /// Replacing the whole collection raises PropertyChanged so bindings move to the new
        /// instance.
        /// </summary>
        public ObservableCollection<Item> HiddenItems
        {
            get { return hiddenItems; }
            set
            {
                hiddenItems = value;
                this.OnPropertyChanged("HiddenItems");
            }
        }

        public ObservableCollection<Item> ShownItems
        {
            get { return shownItems; }
            set
            {
                shownItems = value;
                this.OnPropertyChanged("ShownItems");
            }
        }
        
        private void OnPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Adds to the given lists without clearing them. A string with no ":" makes items[1]
        /// throw, and an empty or non-numeric index throws from int.Parse.
        /// </summary>
        private void InitListItems(string itemValueString, IList<Item> shownItems, IList<Item> hiddenItems)
        {
            // For example, "A,B,C:0,2" gives columns A, B and C with shown indexes 0 and 2. A (0)
            // and C (2) become shown and B (1) becomes hidden.
            string[] items = itemValueString.Split(new string[] { ":" }, StringSplitOptions.None);
            string[] columnItems = items[0].Split(new string[] { "," }, StringSplitOptions.None);
            string[] shownIndex = items[1].Split(new string[] { "," }, StringSplitOptions.None);
            int[] sshownItemIndexs = ArrayUtil.Convert<string, int>(shownIndex, index => int.Parse(index));
            List<int> shownItemIndexList = new List<int>(sshownItemIndexs);
            for (int i = 0, l = columnItems.Length; i < l; i++)
            {
                // An index that has no matching column is never tested and is ignored. Both lists
                // fill in ascending column order.
                if (shownItemIndexList.Contains(i)) //Shown
                {
                    shownItems.Add(new Item() { Index = i, Name = columnItems[i] });
                }
                else //Hidden.Should be in order
                {
                    hiddenItems.Add(new Item() { Index = i, Name = columnItems[i] });
                }
            }

        }
    }

    public class Item : IComparable<Item>
    {
        public int Index { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// A negative result means this item's column comes first. Index 1 against 3 gives -2.
        /// </summary>
        public int CompareTo(Item other)
        {
            return this.Index - other.Index;
        }

    }
}
