// Stands in for Infragistics' TextColumn and TemplateColumn: the first shows its Key's value as text
// and edits it in a text box that writes back only when editing ends without cancel; the second shows
// its ItemTemplate and edits with its EditorTemplate, both bound to the row's data.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Infragistics.Controls.Grids
{
    public class TextColumn : Column
    {
        internal override FrameworkElement CreateDisplay(Cell cell)
        {
            TextBlock text = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Center };
            Binding binding = cell.CreateBinding(BindingMode.OneWay);
            if (binding != null)
                text.SetBinding(TextBlock.TextProperty, binding);
            return text;
        }

        internal override FrameworkElement CreateEditor(Cell cell)
        {
            TextBox box = new TextBox { BorderThickness = new Thickness(0), Padding = new Thickness(0) };
            Binding binding = cell.CreateBinding(BindingMode.TwoWay);
            if (binding != null)
            {
                binding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
                box.SetBinding(TextBox.TextProperty, binding);
            }
            return box;
        }
    }

    public class TemplateColumn : Column
    {
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register(
            "ItemTemplate", typeof(DataTemplate), typeof(TemplateColumn), new PropertyMetadata(null));

        public static readonly DependencyProperty EditorTemplateProperty = DependencyProperty.Register(
            "EditorTemplate", typeof(DataTemplate), typeof(TemplateColumn), new PropertyMetadata(null));

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public DataTemplate EditorTemplate
        {
            get { return (DataTemplate)GetValue(EditorTemplateProperty); }
            set { SetValue(EditorTemplateProperty, value); }
        }

        internal override FrameworkElement CreateDisplay(Cell cell)
        {
            return Load(this.ItemTemplate, cell);
        }

        internal override FrameworkElement CreateEditor(Cell cell)
        {
            return Load(this.EditorTemplate ?? this.ItemTemplate, cell);
        }

        private static FrameworkElement Load(DataTemplate template, Cell cell)
        {
            FrameworkElement element = template != null ? template.LoadContent() as FrameworkElement : null;
            if (element == null)
                element = new TextBlock { Text = System.Convert.ToString(cell.Value) };
            element.DataContext = cell.Row.Data;
            return element;
        }
    }
}
