// Stands in for Infragistics' ColumnLayout and the grid's child bands: a ColumnLayout gives the
// columns for the items whose type is named by its TargetTypeName, or for the child items held in
// the property its Key names; a row's ChildBands hold the rows of its item's child collections.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;

namespace Infragistics.Controls.Grids
{
    public class ColumnLayout : DependencyObject
    {
        public ColumnLayout()
        {
            this.Columns = new ColumnCollection();
            this.Columns.CollectionChanged += (s, e) =>
            {
                if (this.Grid != null)
                    this.Grid.OnLayoutsChanged();
            };
        }

        public string Key { get; set; }

        public string TargetTypeName { get; set; }

        public ColumnCollection Columns { get; }

        internal XamGrid Grid { get; set; }
    }

    public class ColumnLayoutCollection : ObservableCollection<ColumnLayout>
    {
        /// <summary>The layout with the key, or null.</summary>
        public ColumnLayout this[string key]
        {
            get
            {
                foreach (ColumnLayout layout in this.Items)
                    if (layout.Key == key)
                        return layout;
                return null;
            }
        }
    }

    public class ChildBand
    {
        internal ChildBand(string key, RowCollection rows)
        {
            this.Key = key;
            this.Rows = rows;
        }

        /// <summary>The name of the property that holds the child items.</summary>
        public string Key { get; private set; }

        public RowCollection Rows { get; }
    }

    public class ChildBandCollection : ReadOnlyCollection<ChildBand>
    {
        internal ChildBandCollection(IList<ChildBand> bands)
            : base(bands)
        {
        }
    }
}
