// Stands in for Infragistics' CellControl: the element that shows one grid cell; styles for it
// (TargetType CellControl) come through Cell.Style, Row.CellStyle or Column.CellStyle.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Infragistics.Controls.Grids
{
    public class CellControl : ContentControl
    {
        private static readonly Brush SelectedBrush = new SolidColorBrush(Color.FromRgb(0xDC, 0xEB, 0xFC));
        private static readonly Brush LineBrush = new SolidColorBrush(Color.FromRgb(0xE0, 0xE0, 0xE0));
        private static readonly Brush ActiveBrush = new SolidColorBrush(Color.FromRgb(0x33, 0x66, 0x99));

        static CellControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CellControl), new FrameworkPropertyMetadata(typeof(CellControl)));
        }

        internal CellControl(Cell cell)
        {
            this.Cell = cell;
            this.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.OnLeftButtonDown), true);
            this.UpdateLook();
        }

        internal Cell Cell { get; private set; }

        internal void ApplyCellStyle()
        {
            Style style = this.Cell.Style ?? this.Cell.Row.CellStyle ?? this.Cell.Column.CellStyle;
            if (style != null)
                this.Style = style;
            else
                this.ClearValue(StyleProperty);
        }

        /// <summary>Shows whether the cell or its row is selected and whether the cell is active.</summary>
        internal void UpdateLook()
        {
            bool selected = this.Cell.IsSelected || this.Cell.Row.IsSelected;
            this.Background = selected ? SelectedBrush : Brushes.Transparent;
            this.BorderBrush = this.Cell.IsActive ? ActiveBrush : LineBrush;
        }

        private void OnLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            XamGrid grid = this.Cell.Row.Grid;
            if (grid != null)
                grid.OnCellMouseDown(this.Cell, e);
        }
    }
}
