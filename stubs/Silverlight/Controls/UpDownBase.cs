// Stands in for the Silverlight toolkit: System.Windows.Controls.UpDownBase<T>, as the parts call it:
// a text box showing Value, with buttons that step it. Subclasses step, parse and format the value.
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace System.Windows.Controls
{
    public abstract class UpDownBase<T> : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(T), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(default(T), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((UpDownBase<T>)d).ShowValue()));

        private TextBox textBox;

        static UpDownBase()
        {
            // The text box comes first, so it is the first child of the template's root; the buttons
            // lie over its right end.
            var root = new FrameworkElementFactory(typeof(Grid));
            var text = new FrameworkElementFactory(typeof(TextBox), "Text");
            text.SetValue(PaddingProperty, new Thickness(0, 0, 16, 0));
            root.AppendChild(text);
            var buttons = new FrameworkElementFactory(typeof(UniformGrid));
            buttons.SetValue(UniformGrid.ColumnsProperty, 1);
            buttons.SetValue(WidthProperty, 16.0);
            buttons.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
            var up = new FrameworkElementFactory(typeof(RepeatButton), "Up");
            up.SetValue(ContentControl.ContentProperty, "\u25B2");
            up.SetValue(FontSizeProperty, 6.0);
            buttons.AppendChild(up);
            var down = new FrameworkElementFactory(typeof(RepeatButton), "Down");
            down.SetValue(ContentControl.ContentProperty, "\u25BC");
            down.SetValue(FontSizeProperty, 6.0);
            buttons.AppendChild(down);
            root.AppendChild(buttons);
            TemplateProperty.OverrideMetadata(typeof(UpDownBase<T>), new FrameworkPropertyMetadata(new ControlTemplate(typeof(UpDownBase<T>)) { VisualTree = root }));
        }

        public T Value
        {
            get { return (T)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            textBox = GetTemplateChild("Text") as TextBox;
            if (textBox != null)
            {
                textBox.LostFocus += (s, e) => ApplyText();
                textBox.KeyDown += (s, e) =>
                {
                    if (e.Key == Key.Enter)
                        ApplyText();
                    else if (e.Key == Key.Up)
                        OnIncrement();
                    else if (e.Key == Key.Down)
                        OnDecrement();
                };
            }
            var up = GetTemplateChild("Up") as ButtonBase;
            if (up != null)
                up.Click += (s, e) => OnIncrement();
            var down = GetTemplateChild("Down") as ButtonBase;
            if (down != null)
                down.Click += (s, e) => OnDecrement();
            ShowValue();
        }

        protected abstract void OnIncrement();

        protected abstract void OnDecrement();

        /// <summary>The value the text stands for; throws where the text stands for none.</summary>
        protected abstract T ParseValue(string text);

        /// <summary>Value as text.</summary>
        protected abstract string FormatValue();

        private void ShowValue()
        {
            if (textBox != null)
                textBox.Text = FormatValue();
        }

        /// <summary>Takes the typed text as the value; text that stands for no value is replaced by the value's.</summary>
        private void ApplyText()
        {
            try
            {
                Value = ParseValue(textBox.Text);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException || ex is IndexOutOfRangeException)
            {
            }
            ShowValue();
        }
    }
}
