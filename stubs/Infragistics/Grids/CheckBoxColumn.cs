// Stands in for Infragistics' CheckBoxColumn: shows its Key's value as a check box, edited by a check
// box that writes back only when editing ends without cancel.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Infragistics.Controls.Grids
{
    public class CheckBoxColumn : Column
    {
        internal override FrameworkElement CreateDisplay(Cell cell)
        {
            CheckBox box = new CheckBox { IsHitTestVisible = false, Focusable = false, VerticalAlignment = VerticalAlignment.Center };
            Binding binding = cell.CreateBinding(BindingMode.OneWay);
            if (binding != null)
                box.SetBinding(CheckBox.IsCheckedProperty, binding);
            return box;
        }

        internal override FrameworkElement CreateEditor(Cell cell)
        {
            CheckBox box = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
            Binding binding = cell.CreateBinding(BindingMode.TwoWay);
            if (binding != null)
            {
                binding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
                box.SetBinding(CheckBox.IsCheckedProperty, binding);
            }
            return box;
        }
    }
}
