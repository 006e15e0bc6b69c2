// Stands in for the Silverlight runtime: System.Windows.Controls.AutoCompleteBox, as the parts call it:
// a text box that offers, in a drop-down list, the items that pass the filter for the text typed.
using System.Collections;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace System.Windows.Controls
{
    public class AutoCompleteBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((AutoCompleteBox)d).OnTextChanged((string)e.NewValue)));

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(AutoCompleteBox), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((AutoCompleteBox)d).OnSelectedItemChanged(e.NewValue)));

        private TextBox textBox;
        private Popup popup;
        private ListBox selector;
        private bool updatingText;

        static AutoCompleteBox()
        {
            var root = new FrameworkElementFactory(typeof(Grid));
            var text = new FrameworkElementFactory(typeof(TextBox), "Text");
            text.SetValue(PaddingProperty, new TemplateBindingExtension(PaddingProperty));
            root.AppendChild(text);
            var popup = new FrameworkElementFactory(typeof(Popup), "Popup");
            popup.SetValue(Popup.StaysOpenProperty, false);
            var list = new FrameworkElementFactory(typeof(ListBox), "Selector");
            // This stub caps the list's height at a fixed 200. The toolkit's AutoCompleteBox takes
            // the drop-down's cap from its MaxDropDownHeight property, which sets no limit by
            // default.
            list.SetValue(MaxHeightProperty, 200.0);
            popup.AppendChild(list);
            root.AppendChild(popup);
            TemplateProperty.OverrideMetadata(typeof(AutoCompleteBox), new FrameworkPropertyMetadata(new ControlTemplate(typeof(AutoCompleteBox)) { VisualTree = root }));
            IsTabStopProperty.OverrideMetadata(typeof(AutoCompleteBox), new FrameworkPropertyMetadata(false));
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>Which items the drop-down offers for the typed text; by default those whose text starts with it.</summary>
        public AutoCompleteFilterPredicate<object> ItemFilter { get; set; }

        /// <summary>Raised when the drop-down list closes (old value true, new value false).</summary>
        public event RoutedPropertyChangedEventHandler<bool> DropDownClosed;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (textBox != null)
            {
                textBox.TextChanged -= OnTextBoxTextChanged;
                textBox.PreviewKeyDown -= OnTextBoxKeyDown;
            }
            if (popup != null)
                popup.Closed -= OnPopupClosed;
            if (selector != null)
                selector.PreviewMouseLeftButtonUp -= OnSelectorClick;

            textBox = GetTemplateChild("Text") as TextBox;
            popup = GetTemplateChild("Popup") as Popup;
            selector = GetTemplateChild("Selector") as ListBox;

            if (textBox != null)
            {
                textBox.Text = Text;
                textBox.TextChanged += OnTextBoxTextChanged;
                textBox.PreviewKeyDown += OnTextBoxKeyDown;
            }
            if (popup != null)
            {
                popup.PlacementTarget = textBox ?? (UIElement)this;
                popup.Placement = PlacementMode.Bottom;
                popup.Closed += OnPopupClosed;
            }
            if (selector != null)
                selector.PreviewMouseLeftButtonUp += OnSelectorClick;
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (e.OriginalSource == this && textBox != null)
                textBox.Focus();
        }

        private static string TextOf(object item)
        {
            return item != null ? item.ToString() : string.Empty;
        }

        private bool Accepts(string search, object item)
        {
            AutoCompleteFilterPredicate<object> filter = ItemFilter;
            if (filter != null)
                return filter(search, item);
            return TextOf(item).StartsWith(search ?? string.Empty, StringComparison.CurrentCultureIgnoreCase);
        }

        private void OnTextChanged(string text)
        {
            if (textBox != null && textBox.Text != (text ?? string.Empty))
            {
                updatingText = true;
                textBox.Text = text ?? string.Empty;
                updatingText = false;
            }
            IEnumerable items = ItemsSource;
            object match = items != null ? items.Cast<object>().FirstOrDefault(i => TextOf(i) == text) : null;
            if (!Equals(SelectedItem, match))
                SetCurrentValue(SelectedItemProperty, match);
        }

        private void OnSelectedItemChanged(object item)
        {
            if (item != null && Text != TextOf(item))
                SetCurrentValue(TextProperty, TextOf(item));
        }

        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (updatingText)
                return;
            SetCurrentValue(TextProperty, textBox.Text);
            if (textBox.IsKeyboardFocusWithin && textBox.Text.Length > 0)
                OpenDropDown();
            else
                CloseDropDown();
        }

        private void OpenDropDown()
        {
            if (popup == null || selector == null)
                return;
            IEnumerable items = ItemsSource;
            string search = textBox != null ? textBox.Text : Text;
            var offered = items != null ? items.Cast<object>().Where(i => Accepts(search, i)).ToList() : null;
            if (offered == null || offered.Count == 0)
            {
                CloseDropDown();
                return;
            }
            selector.ItemsSource = offered;
            selector.SelectedIndex = -1;
            if (textBox != null)
                selector.MinWidth = textBox.ActualWidth;
            popup.IsOpen = true;
        }

        private void CloseDropDown()
        {
            if (popup != null && popup.IsOpen)
                popup.IsOpen = false;
        }

        private void Choose(object item)
        {
            if (item != null)
            {
                SetCurrentValue(SelectedItemProperty, item);
                SetCurrentValue(TextProperty, TextOf(item));
                if (textBox != null)
                    textBox.CaretIndex = textBox.Text.Length;
            }
            CloseDropDown();
        }

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            bool open = popup != null && popup.IsOpen;
            switch (e.Key)
            {
                case Key.Down:
                    if (!open)
                        OpenDropDown();
                    else if (selector.SelectedIndex < selector.Items.Count - 1)
                        selector.SelectedIndex++;
                    e.Handled = true;
                    break;
                case Key.Up:
                    if (open && selector.SelectedIndex > 0)
                        selector.SelectedIndex--;
                    e.Handled = open;
                    break;
                case Key.Enter:
                    if (open)
                    {
                        Choose(selector.SelectedItem);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (open)
                    {
                        CloseDropDown();
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void OnSelectorClick(object sender, MouseButtonEventArgs e)
        {
            var container = ItemsControl.ContainerFromElement(selector, (DependencyObject)e.OriginalSource) as ListBoxItem;
            if (container != null)
                Choose(selector.ItemContainerGenerator.ItemFromContainer(container));
        }

        private void OnPopupClosed(object sender, EventArgs e)
        {
            RoutedPropertyChangedEventHandler<bool> handler = DropDownClosed;
            if (handler != null)
                handler(this, new RoutedPropertyChangedEventArgs<bool>(true, false));
        }
    }
}
