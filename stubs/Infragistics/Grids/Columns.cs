// Stands in for the Infragistics grid's columns: Column (Key names the data property it shows,
// HeaderText its title), TextColumn (the value as text, edited in a text box), TemplateColumn
// (ItemTemplate to show, EditorTemplate to edit) and the grid's ColumnCollection.
using System.Collections.ObjectModel;
using System.Windows;

namespace Infragistics.Controls.Grids
{
    public abstract class Column : DependencyObject
    {
        public static readonly DependencyProperty KeyProperty = DependencyProperty.Register(
            "Key", typeof(string), typeof(Column), new PropertyMetadata(null, OnLookChanged));

        public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register(
            "HeaderText", typeof(string), typeof(Column), new PropertyMetadata(null, OnLookChanged));

        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(
            "Width", typeof(ColumnWidth), typeof(Column), new PropertyMetadata(default(ColumnWidth), OnLookChanged));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly", typeof(bool), typeof(Column), new PropertyMetadata(false));

        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register(
            "Visibility", typeof(Visibility), typeof(Column), new PropertyMetadata(Visibility.Visible, OnLookChanged));

        public static readonly DependencyProperty CellStyleProperty = DependencyProperty.Register(
            "CellStyle", typeof(Style), typeof(Column), new PropertyMetadata(null, OnLookChanged));

        public static readonly DependencyProperty HorizontalContentAlignmentProperty = DependencyProperty.Register(
            "HorizontalContentAlignment", typeof(HorizontalAlignment), typeof(Column), new PropertyMetadata(HorizontalAlignment.Left, OnLookChanged));

        public string Key
        {
            get { return (string)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        /// <summary>The column's width; unset, the grid's ColumnWidth applies.</summary>
        public ColumnWidth Width
        {
            get { return (ColumnWidth)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public Style CellStyle
        {
            get { return (Style)GetValue(CellStyleProperty); }
            set { SetValue(CellStyleProperty, value); }
        }

        public HorizontalAlignment HorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }

        internal XamGrid Grid { get; set; }

        /// <summary>The width the grid lays the column out with.</summary>
        internal double ActualWidth { get; set; }

        /// <summary>The widest content seen in the column, for Auto width.</summary>
        internal double ContentWidth { get; set; }

        /// <summary>The element that shows the cell's value.</summary>
        internal abstract FrameworkElement CreateDisplay(Cell cell);

        /// <summary>The element that edits the cell's value.</summary>
        internal abstract FrameworkElement CreateEditor(Cell cell);

        private static void OnLookChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Column column = (Column)d;
            if (column.Grid != null)
                column.Grid.OnColumnLookChanged();
        }
    }

    public class ColumnCollection : ObservableCollection<Column>
    {
        /// <summary>The column with the key, or null.</summary>
        public Column this[string key]
        {
            get
            {
                foreach (Column column in this.Items)
                    if (column.Key == key)
                        return column;
                return null;
            }
        }
    }
}
