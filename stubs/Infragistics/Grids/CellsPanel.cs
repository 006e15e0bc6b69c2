// Stands in for Infragistics' CellsPanel: the panel that lays out one row's cells side by side at
// their columns' widths; its Row is the row it shows.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Grids.Primitives
{
    public class CellsPanel : Panel
    {
        internal CellsPanel(RowBase row)
        {
            this.Row = row;
        }

        public RowBase Row { get; private set; }

        protected override Size MeasureOverride(Size availableSize)
        {
            return MeasureColumns(this);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return ArrangeColumns(this, finalSize);
        }

        /// <summary>Measures each child at its column's width (Auto columns unbounded, noting their widest content).</summary>
        internal static Size MeasureColumns(Panel panel)
        {
            double width = 0, height = 0;
            foreach (UIElement child in panel.Children)
            {
                Column column = ColumnOf(child);
                if (column == null)
                    continue;
                bool auto = column.Grid != null && column.Grid.IsAutoWidth(column);
                child.Measure(new Size(auto ? double.PositiveInfinity : column.ActualWidth, double.PositiveInfinity));
                if (auto && column.Grid != null)
                    column.Grid.ReportContentWidth(column, child.DesiredSize.Width);
                width += column.ActualWidth;
                height = Math.Max(height, child.DesiredSize.Height);
            }
            return new Size(width, height);
        }

        internal static Size ArrangeColumns(Panel panel, Size finalSize)
        {
            double x = 0;
            foreach (UIElement child in panel.Children)
            {
                Column column = ColumnOf(child);
                if (column == null)
                    continue;
                child.Arrange(new Rect(x, 0, column.ActualWidth, finalSize.Height));
                x += column.ActualWidth;
            }
            return finalSize;
        }

        private static Column ColumnOf(UIElement child)
        {
            CellControl cell = child as CellControl;
            if (cell != null)
                return cell.Cell.Column;
            HeaderCell header = child as HeaderCell;
            return header != null ? header.Column : null;
        }
    }

    /// <summary>The header row: one HeaderCell per column, laid out as the cells are.</summary>
    internal sealed class HeaderPanel : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            return CellsPanel.MeasureColumns(this);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return CellsPanel.ArrangeColumns(this, finalSize);
        }
    }

    /// <summary>A column's header: its HeaderText (or Key) and a grip at its right edge that resizes the column.</summary>
    internal sealed class HeaderCell : Border
    {
        internal HeaderCell(Column column)
        {
            this.Column = column;
            this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0xF0, 0xF0, 0xF0));
            this.BorderBrush = System.Windows.Media.Brushes.Silver;
            this.BorderThickness = new Thickness(0, 0, 1, 1);
            Grid content = new Grid();
            content.Children.Add(new TextBlock
            {
                Text = column.HeaderText ?? column.Key,
                Margin = new Thickness(4, 2, 8, 2),
                TextTrimming = TextTrimming.CharacterEllipsis,
                VerticalAlignment = VerticalAlignment.Center
            });
            System.Windows.Controls.Primitives.Thumb grip = new System.Windows.Controls.Primitives.Thumb
            {
                Width = 5,
                HorizontalAlignment = HorizontalAlignment.Right,
                Cursor = System.Windows.Input.Cursors.SizeWE,
                Opacity = 0
            };
            bool resizing = false;
            grip.DragStarted += (s, e) => resizing = column.Grid != null && column.Grid.OnColumnResizing(column);
            grip.DragDelta += (s, e) =>
            {
                // The stub floors a dragged width at a fixed 10 pixels, while the real grid limits
                // it by the column's MinimumWidth and MaximumWidth.
                if (resizing)
                    column.Width = new ColumnWidth(Math.Max(10, column.ActualWidth + e.HorizontalChange), false);
            };
            grip.DragCompleted += (s, e) =>
            {
                if (resizing && column.Grid != null)
                    column.Grid.OnColumnResized(column);
                resizing = false;
            };
            content.Children.Add(grip);
            this.Child = content;
        }

        internal Column Column { get; private set; }
    }
}
