/*
 * Wraps an inner TextBox to show text whose selection can be switched on and off. Text pushes each
 * new value into the TextBox, with null turned into an empty string. IsSelectionEnabled sets
 * whether the TextBox takes tab focus and collapses the GlassPane element when on, showing it when
 * off. Once loaded, the TextBox's Foreground is bound to this control's Foreground so colour set
 * on the wrapper reaches the text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    public partial class MultilineTextBlock
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof (string), typeof (MultilineTextBlock), new PropertyMetadata(string.Empty,
                                                                                       (d, e) =>
                                                                                           {
                                                                                               // WPF skips this callback for the default value, so
                                                                                               // the TextBox shows its XAML text until Text first
                                                                                               // changes; null can still arrive here through
                                                                                               // SetValue or a binding, which bypass the setter's
                                                                                               // check.
                                                                                               var text = (string) e.NewValue;
                                                                                               ((MultilineTextBlock) d).TextBox.Text = text ?? string.Empty;
                                                                                           }));

        public string Text
        {
            get
            {
                // Values stored through SetValue or a binding can be null even though the setter
                // never stores one, so the getter maps null to an empty string too.
                var result = (string) GetValue(TextProperty);
                return result ?? string.Empty;
            }
            set
            {
                if (value == null) value = string.Empty;
                SetValue(TextProperty, value);
            }
        }

        public static readonly DependencyProperty IsSelectionEnabledProperty = DependencyProperty.Register(
            "IsSelectionEnabled", typeof (bool), typeof (MultilineTextBlock), new PropertyMetadata(false, (d, e) =>
                                                                                                          {
                                                                                                              var enabled = (bool) e.NewValue;
                                                                                                              var self = ((MultilineTextBlock) d);
                                                                                                              self.TextBox.IsTabStop = enabled;
                                                                                                              // Like Text, this callback does not run for the
                                                                                                              // default false, so the starting GlassPane
                                                                                                              // visibility and IsTabStop come from XAML until the
                                                                                                              // property becomes true.
                                                                                                              self.GlassPane.Visibility = enabled ? Visibility.Collapsed : Visibility.Visible;
                                                                                                          }));

        public bool IsSelectionEnabled
        {
            get { return (bool) GetValue(IsSelectionEnabledProperty); }
            set { SetValue(IsSelectionEnabledProperty, value); }
        }

        public MultilineTextBlock()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Set in Loaded rather than the constructor; if Loaded fires again, SetBinding
            // replaces the earlier binding instead of adding a second one.
            TextBox.SetBinding(ForegroundProperty, new Binding("Foreground") { Source = this});
        }
    }
}
