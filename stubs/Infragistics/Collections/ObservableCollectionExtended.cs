// Stands in for Infragistics' ObservableCollectionExtended<T>: an observable collection whose
// changes between BeginUpdate and EndUpdate are reported once, as a reset, at EndUpdate.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Infragistics.Collections
{
    public class ObservableCollectionExtended<T> : ObservableCollection<T>
    {
        private int _updateDepth;
        private bool _changedDuringUpdate;

        public void BeginUpdate()
        {
            this._updateDepth++;
        }

        public void EndUpdate()
        {
            if (this._updateDepth == 0 || --this._updateDepth > 0 || !this._changedDuringUpdate)
                return;
            this._changedDuringUpdate = false;
            base.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            base.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void AddRange(IEnumerable<T> items)
        {
            this.BeginUpdate();
            try
            {
                foreach (T item in items)
                    this.Add(item);
            }
            finally
            {
                this.EndUpdate();
            }
        }

        public void ReInitialize(IEnumerable<T> items)
        {
            this.BeginUpdate();
            try
            {
                this.Clear();
                foreach (T item in items)
                    this.Add(item);
            }
            finally
            {
                this.EndUpdate();
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this._updateDepth > 0)
                this._changedDuringUpdate = true;
            else
                base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this._updateDepth > 0)
                this._changedDuringUpdate = true;
            else
                base.OnPropertyChanged(e);
        }
    }
}
