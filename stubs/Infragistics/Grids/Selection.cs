// Stands in for the Infragistics grid's selection collections (SelectedRowsCollection,
// SelectedCellsCollection) and SelectionCollectionChangedEventArgs<T>: a change to the grid's
// collection shows on its rows or cells and is reported with the selection before and after.
using System;
using System.Collections.Generic;
using Infragistics.Collections;

namespace Infragistics.Controls.Grids
{
    public abstract class SelectedCollectionBase<T> : CollectionBase<T>
    {
        private int _batch;
        private List<T> _before;

        /// <summary>The grid whose selection this is, or null for a free-standing list.</summary>
        internal XamGrid Grid { get; set; }

        /// <summary>Adds the items in one change.</summary>
        public void AddRange(IList<T> items)
        {
            this.Batch(() =>
            {
                foreach (T item in new List<T>(items))
                    if (!this.Contains(item))
                        this.Add(item);
            });
        }

        /// <summary>Adds an item to the selection.</summary>
        protected void SelectItem(T item, bool shouldFireSelectionChanged)
        {
            // shouldFireSelectionChanged is ignored, so the change is always reported; in
            // Infragistics, false keeps the change event from being raised.
            if (!this.Contains(item))
                this.Add(item);
        }

        /// <summary>Makes the items the whole selection in one change.</summary>
        internal void Replace(IList<T> items)
        {
            this.Batch(() =>
            {
                this.Clear();
                foreach (T item in items)
                    if (!this.Contains(item))
                        this.Add(item);
            });
        }

        internal void Batch(Action action)
        {
            if (this._batch++ == 0)
                this._before = new List<T>(this);
            try
            {
                action();
            }
            finally
            {
                if (--this._batch == 0)
                {
                    List<T> before = this._before;
                    this._before = null;
                    if (!SameItems(before, this))
                        this.OnChanged(before);
                }
            }
        }

        protected override void InsertItem(int index, T item)
        {
            this.Batch(() => base.InsertItem(index, item));
        }

        protected override void RemoveItem(int index)
        {
            this.Batch(() => base.RemoveItem(index));
        }

        protected override void SetItem(int index, T item)
        {
            this.Batch(() => base.SetItem(index, item));
        }

        protected override void ClearItems()
        {
            this.Batch(() => base.ClearItems());
        }

        internal abstract void OnChanged(List<T> before);

        private static bool SameItems(List<T> a, IList<T> b)
        {
            if (a.Count != b.Count)
                return false;
            for (int i = 0; i < a.Count; i++)
                if (!EqualityComparer<T>.Default.Equals(a[i], b[i]))
                    return false;
            return true;
        }
    }

    public class SelectedRowsCollection : SelectedCollectionBase<Row>
    {
        internal override void OnChanged(List<Row> before)
        {
            if (this.Grid == null)
                return;
            SelectedRowsCollection previous = new SelectedRowsCollection();
            foreach (Row row in before)
                previous.Add(row);
            SelectedRowsCollection now = new SelectedRowsCollection();
            foreach (Row row in this)
                now.Add(row);
            this.Grid.OnSelectedRowsChanged(previous, now);
        }
    }

    public class SelectedCellsCollection : SelectedCollectionBase<Cell>
    {
        internal override void OnChanged(List<Cell> before)
        {
            if (this.Grid == null)
                return;
            SelectedCellsCollection previous = new SelectedCellsCollection();
            foreach (Cell cell in before)
                previous.Add(cell);
            SelectedCellsCollection now = new SelectedCellsCollection();
            foreach (Cell cell in this)
                now.Add(cell);
            this.Grid.OnSelectedCellsChanged(previous, now);
        }
    }

    public class SelectionCollectionChangedEventArgs<T> : EventArgs
    {
        public SelectionCollectionChangedEventArgs(T previouslySelectedItems, T newSelectedItems)
        {
            this.PreviouslySelectedItems = previouslySelectedItems;
            this.NewSelectedItems = newSelectedItems;
        }

        public T PreviouslySelectedItems { get; private set; }

        public T NewSelectedItems { get; private set; }
    }
}
