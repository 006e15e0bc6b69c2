// Stands in for Infragistics' XamColorPicker: a button showing the selected colour that drops down a
// palette; picking a colour sets SelectedColor and raises SelectedColorChanged.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Infragistics.Controls.Editors
{
    [TemplatePart(Name = "PART_Palette", Type = typeof(Panel))]
    [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
    public class XamColorPicker : Control
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color?), typeof(XamColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        /// <summary>
        /// A fixed palette of 40 swatches, unlike the real XamColorPicker, which also offers recent
        /// colours, derived shade palettes and an advanced colour editor.
        /// </summary>
        private static readonly string[] PaletteColors =
        {
            "#FFFFFF", "#C0C0C0", "#808080", "#404040", "#000000", "#FFC0C0", "#FF8080", "#FF0000",
            "#C00000", "#800000", "#FFE0C0", "#FFC080", "#FF8000", "#C06000", "#804000", "#FFFFC0",
            "#FFFF80", "#FFFF00", "#C0C000", "#808000", "#C0FFC0", "#80FF80", "#00FF00", "#00C000",
            "#008000", "#C0FFFF", "#80FFFF", "#00FFFF", "#00C0C0", "#008080", "#C0C0FF", "#8080FF",
            "#0000FF", "#0000C0", "#000080", "#FFC0FF", "#FF80FF", "#FF00FF", "#C000C0", "#800080"
        };

        static XamColorPicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamColorPicker), new FrameworkPropertyMetadata(typeof(XamColorPicker)));
        }

        public event EventHandler<SelectedColorChangedEventArgs> SelectedColorChanged;

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Panel palette = this.GetTemplateChild("PART_Palette") as Panel;
            Popup popup = this.GetTemplateChild("PART_Popup") as Popup;
            if (palette == null)
                return;
            palette.Children.Clear();
            foreach (string text in PaletteColors)
            {
                Color color = (Color)ColorConverter.ConvertFromString(text);
                Button swatch = new Button
                {
                    Width = 16,
                    Height = 16,
                    Margin = new Thickness(1),
                    Background = new SolidColorBrush(color),
                    ToolTip = text
                };
                swatch.Click += (s, e) =>
                {
                    this.SelectedColor = color;
                    if (popup != null)
                        popup.IsOpen = false;
                };
                palette.Children.Add(swatch);
            }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamColorPicker picker = (XamColorPicker)d;
            EventHandler<SelectedColorChangedEventArgs> handler = picker.SelectedColorChanged;
            if (handler != null)
                handler(picker, new SelectedColorChangedEventArgs((Color?)e.NewValue));
        }
    }

    public class SelectedColorChangedEventArgs : EventArgs
    {
        public SelectedColorChangedEventArgs(Color? newColor)
        {
            this.NewColor = newColor;
        }

        public Color? NewColor { get; private set; }
    }
}
