/*
 * Keeps a multiple selection in the MappingTreePanel when the user presses on one of the items
 * already in it. Selection changes are recorded between left-button presses. Each press checks the
 * record, adds back the items the press dropped, and then starts a fresh record. Changes made
 * while adding items back are not recorded.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    internal class MultipleItemDnDSupport
    {
        private readonly MappingTreePanel mappingTreePanel;
        /// <summary>
        /// Items added to and removed from SelectedItems since the last left-button press; both
        /// lists are cleared on every press.
        /// </summary>
        private readonly List<object> addedItemList = new List<object>();
        private readonly List<object> removedItemList = new List<object>();
        /// <summary>
        /// Set while ReselectItems adds items back, so the handler ignores those additions.
        /// </summary>
        private bool reselecting;

        public MultipleItemDnDSupport(MappingTreePanel mappingTreePanel)
        {
            this.mappingTreePanel = mappingTreePanel;
        }

        internal void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (reselecting)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        addedItemList.Add(item);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        removedItemList.Add(item);
                    }
                    break;
                default:
                    break;
            }
        }

        internal void OnTreeItemMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Leaves the press unhandled so other handlers still receive it.
            e.Handled = false;
            ReselectItems();
            addedItemList.Clear();
            removedItemList.Clear();
        }

        private void ReselectItems()
        {
            // Acts only when exactly one item was added and that same object appears among the
            // removed ones. With A, B and C selected, a press on B that records added [B] and
            // removed [A, B, C] adds A and C back, leaving all three selected.
            if (addedItemList.Count != 1)
            {
                return;
            }
            var anyRemoved = removedItemList.Any((item) => addedItemList[0] == item);
            if (anyRemoved)
            {
                try
                {
                    reselecting = true;
                    foreach (var item in removedItemList)
                    {
                        if (addedItemList[0] != item)
                        {
                            mappingTreePanel.SelectedItems.Add(item);
                        }
                    }
                }
                finally
                {
                    reselecting = false;
                }
            }
        }
    }
}
