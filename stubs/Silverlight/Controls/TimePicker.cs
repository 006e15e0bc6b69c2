// Stands in for the Silverlight toolkit: System.Windows.Controls.TimePicker, as the parts call it: a
// text box for a time of day (in Format), with a drop-down of hours, minutes and, where the selection
// mode allows, seconds.
using System.Globalization;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace System.Windows.Controls
{
    public class TimePicker : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(DateTime?), typeof(TimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((TimePicker)d).OnValueChanged((DateTime?)e.OldValue, (DateTime?)e.NewValue)));

        /// <summary>
        /// Format is typed CustomTimeFormat here, whereas the toolkit's TimePicker takes any
        /// ITimeFormat, such as ShortTimeFormat or LongTimeFormat. A null or empty Format falls
        /// back to the culture's short time pattern, much like the toolkit's default
        /// ShortTimeFormat.
        /// </summary>
        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register(
            "Format", typeof(CustomTimeFormat), typeof(TimePicker), new PropertyMetadata(null, (d, e) => ((TimePicker)d).ShowValue()));

        public static readonly DependencyProperty PopupTimeSelectionModeProperty = DependencyProperty.Register(
            "PopupTimeSelectionMode", typeof(PopupTimeSelectionMode), typeof(TimePicker),
            new PropertyMetadata(PopupTimeSelectionMode.HoursAndMinutesOnly, (d, e) => ((TimePicker)d).ShowSelectors()));

        private TextBox textBox;
        private Popup popup;
        private ListBox hours;
        private ListBox minutes;
        private ListBox seconds;
        private bool showingSelection;

        static TimePicker()
        {
            var root = new FrameworkElementFactory(typeof(Grid));
            var text = new FrameworkElementFactory(typeof(TextBox), "Text");
            text.SetValue(MarginProperty, new Thickness(0, 0, 20, 0));
            root.AppendChild(text);
            var button = new FrameworkElementFactory(typeof(ToggleButton), "Button");
            button.SetValue(WidthProperty, 20.0);
            button.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
            button.SetValue(ContentControl.ContentProperty, "\u25BE");
            root.AppendChild(button);
            var popup = new FrameworkElementFactory(typeof(Popup), "Popup");
            popup.SetValue(Popup.StaysOpenProperty, false);
            var lists = new FrameworkElementFactory(typeof(StackPanel));
            lists.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            lists.SetValue(Panel.BackgroundProperty, SystemColors.WindowBrush);
            foreach (string name in new[] { "Hours", "Minutes", "Seconds" })
            {
                var list = new FrameworkElementFactory(typeof(ListBox), name);
                list.SetValue(HeightProperty, 160.0);
                lists.AppendChild(list);
            }
            popup.AppendChild(lists);
            root.AppendChild(popup);
            TemplateProperty.OverrideMetadata(typeof(TimePicker), new FrameworkPropertyMetadata(new ControlTemplate(typeof(TimePicker)) { VisualTree = root }));
        }

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public CustomTimeFormat Format
        {
            get { return (CustomTimeFormat)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        public PopupTimeSelectionMode PopupTimeSelectionMode
        {
            get { return (PopupTimeSelectionMode)GetValue(PopupTimeSelectionModeProperty); }
            set { SetValue(PopupTimeSelectionModeProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<DateTime?> ValueChanged;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            textBox = GetTemplateChild("Text") as TextBox;
            popup = GetTemplateChild("Popup") as Popup;
            hours = GetTemplateChild("Hours") as ListBox;
            minutes = GetTemplateChild("Minutes") as ListBox;
            seconds = GetTemplateChild("Seconds") as ListBox;
            var button = GetTemplateChild("Button") as ToggleButton;

            if (textBox != null)
            {
                textBox.LostFocus += (s, e) => ApplyText();
                textBox.KeyDown += (s, e) =>
                {
                    if (e.Key == Key.Enter)
                        ApplyText();
                };
            }
            if (popup != null && button != null)
            {
                popup.PlacementTarget = this;
                popup.Placement = PlacementMode.Bottom;
                button.Checked += (s, e) =>
                {
                    ShowSelection();
                    popup.IsOpen = true;
                };
                popup.Closed += (s, e) => button.IsChecked = false;
            }
            Fill(hours, 24);
            Fill(minutes, 60);
            Fill(seconds, 60);
            ShowSelectors();
            ShowValue();
        }

        private static void Fill(ListBox list, int count)
        {
            if (list == null)
                return;
            list.ItemsSource = Enumerable.Range(0, count).Select(i => i.ToString("00", CultureInfo.InvariantCulture)).ToList();
        }

        private void OnSelectorChanged(object sender, SelectionChangedEventArgs e)
        {
            if (showingSelection)
                return;
            DateTime current = Value ?? DateTime.Today;
            int hour = hours.SelectedIndex >= 0 ? hours.SelectedIndex : current.Hour;
            int minute = minutes.SelectedIndex >= 0 ? minutes.SelectedIndex : current.Minute;
            int second = PopupTimeSelectionMode == PopupTimeSelectionMode.AllowSecondsSelection && seconds.SelectedIndex >= 0 ? seconds.SelectedIndex : current.Second;
            Value = current.Date.Add(new TimeSpan(hour, minute, second));
        }

        private void ShowSelectors()
        {
            if (seconds != null)
                seconds.Visibility = PopupTimeSelectionMode == PopupTimeSelectionMode.AllowSecondsSelection ? Visibility.Visible : Visibility.Collapsed;
            foreach (ListBox list in new[] { hours, minutes, seconds })
            {
                if (list == null)
                    continue;
                list.SelectionChanged -= OnSelectorChanged;
                list.SelectionChanged += OnSelectorChanged;
            }
        }

        private void ShowSelection()
        {
            if (hours == null || minutes == null || seconds == null)
                return;
            showingSelection = true;
            DateTime? value = Value;
            hours.SelectedIndex = value.HasValue ? value.Value.Hour : -1;
            minutes.SelectedIndex = value.HasValue ? value.Value.Minute : -1;
            seconds.SelectedIndex = value.HasValue ? value.Value.Second : -1;
            showingSelection = false;
        }

        private string FormatString
        {
            get
            {
                CustomTimeFormat format = Format;
                return format != null && !string.IsNullOrEmpty(format.Format) ? format.Format : CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            }
        }

        private void OnValueChanged(DateTime? oldValue, DateTime? newValue)
        {
            ShowValue();
            ShowSelection();
            RoutedPropertyChangedEventHandler<DateTime?> handler = ValueChanged;
            if (handler != null)
                handler(this, new RoutedPropertyChangedEventArgs<DateTime?>(oldValue, newValue));
        }

        private void ShowValue()
        {
            if (textBox == null)
                return;
            DateTime? value = Value;
            textBox.Text = value.HasValue ? value.Value.ToString(FormatString, CultureInfo.CurrentCulture) : string.Empty;
        }

        /// <summary>Takes the typed time (in Format) on the current value's date; other text is replaced by the value's.</summary>
        private void ApplyText()
        {
            string text = textBox.Text.Trim();
            DateTime parsed;
            if (text.Length == 0)
                Value = null;
            else if (DateTime.TryParseExact(text, FormatString, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out parsed)
                     || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out parsed))
                Value = (Value ?? DateTime.Today).Date.Add(parsed.TimeOfDay);
            ShowValue();
        }
    }
}
