/*
 * Grid tab that rebuilds its columns whenever ColumnNames changes. It adds one read-only text
 * column per name, keyed by position, so rows stored under keys Column0, Column1 and so on line up
 * with the headers.
 */
using Infragistics.Collections;
using Infragistics.Controls.Grids;
using System.Windows;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser
{
    public partial class TableContentTab : UserControl
    {
        public static readonly DependencyProperty ColumnNamesProperty =
            DependencyProperty.Register("ColumnNames", typeof(string[]), typeof(TableContentTab), 
            new PropertyMetadata((d, e) => ((TableContentTab)d).ColumnNamePropertyChanged((string[])e.NewValue)));

        public string[] ColumnNames
        {
            get { return (string[])GetValue(ColumnNamesProperty); }
            set
            {
                SetValue(ColumnNamesProperty, value);
            }
        }

        public TableContentTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clearing comes first, so a null or empty array leaves the grid with no columns instead
        /// of stale ones.
        /// </summary>
        void ColumnNamePropertyChanged(string[] columnNames)
        {
            XamGrid.Columns.Clear();

            if (columnNames == null)
            {
                return;
            }

            for (int i = 0, icount = columnNames.Length; i < icount; i++)
            {
                // The key uses the index, not the name, so duplicate header names still get
                // distinct keys; for names {"ID","NAME"} the keys are Column0 and Column1.
                XamGrid.Columns.Add(new TextColumn()
                {
                    HeaderText = columnNames[i],
                    Key = "Column" + i,
                    IsReadOnly = true
                });
            }
        }
    }
}
