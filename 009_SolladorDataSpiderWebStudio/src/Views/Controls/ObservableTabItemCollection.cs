/*
 * Presents a read-only, observable list of TabItem objects built from an observable model
 * collection by a converter, one tab per model. Model change notices are replayed onto an internal
 * ObservableCollection of tabs. That collection's own notices are forwarded as this object's
 * CollectionChanged, so listeners get tab-level indexes and items. Add, Clear and Remove throw;
 * only lookup, count, copy and enumeration are served.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    public class ObservableTabItemCollection<TModel, TModelCollection> : ICollection<TabItem>, INotifyCollectionChanged where TModelCollection : ICollection<TModel>, INotifyCollectionChanged
    {
        private readonly TModelCollection models;
        private readonly ObservableCollection<TabItem> tabItems;
        private readonly Func<TModel, TabItem> converter;

        /// <summary>
        /// Starts with an empty handler so raising it never needs a null check.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged = (sender, e) => { };

        /// <summary>
        /// Makes one tab per model with the converter and keeps the tabs in step with the models:
        /// added and removed models add and remove their tabs at the same place; any other change
        /// makes the tabs anew. A null model collection gives no tabs.
        /// </summary>
        public ObservableTabItemCollection(TModelCollection models, Func<TModel, TabItem> converter)
        {
            this.models = models;
            this.converter = converter;
            tabItems = new ObservableCollection<TabItem>();
            if (models == null)
            {
                return;
            }
            foreach (var model in models)
            {
                tabItems.Add(converter(model));
            }
            // Subscriptions come after the initial fill, so those first tabs raise no forwarded
            // notices; with a null model collection neither handler is attached and the tabs stay
            // empty.
            models.CollectionChanged += OnModelCollectionChanged;
            tabItems.CollectionChanged += OnTabItemCollectionChanged;
        }

        private void OnModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A negative start index means the source gave no position, so such adds fall through
            // to the full rebuild below.
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex >= 0)
            {
                for (int i = 0; i < e.NewItems.Count; i++)
                {
                    // Tabs go in at the models' own positions: two models added at index 2 become
                    // tabs 2 and 3.
                    tabItems.Insert(e.NewStartingIndex + i, converter((TModel)e.NewItems[i]));
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldStartingIndex >= 0)
            {
                for (int i = 0; i < e.OldItems.Count; i++)
                {
                    // The same index is removed each time because every removal shifts later tabs
                    // down: removing three models from index 1 removes the tabs first at 1, 2 and
                    // 3.
                    tabItems.RemoveAt(e.OldStartingIndex);
                }
            }
            else
            {
                // Reset, Replace, Move and unpositioned add or remove all rebuild every tab with
                // new TabItem objects; listeners see one Reset and then one Add per tab.
                tabItems.Clear();
                foreach (var model in models)
                {
                    tabItems.Add(converter(model));
                }
            }
        }

        private void OnTabItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Forwards the tab collection's arguments unchanged but names this object as sender.
            CollectionChanged(this, e);
        }

        #region ICollection<TabItem> Members

        public void Add(TabItem item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(TabItem item)
        {
            return tabItems.Contains(item);
        }

        public void CopyTo(TabItem[] array, int arrayIndex)
        {
            tabItems.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return tabItems.Count; }
        }

        /// <summary>
        /// Callers must check this before adding or removing, because Add, Clear and Remove
        /// throw.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(TabItem item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<TabItem> Members

        /// <summary>
        /// Iterates the live tab collection, so a model change during enumeration makes the
        /// ObservableCollection's enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator<TabItem> GetEnumerator()
        {
            foreach (var item in tabItems)
            {
                yield return item;
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
