/*
 * Makes a text box, a toggle button and a popup list box behave as one editable drop-down. The
 * dependency properties push their values into the inner parts: ItemsSource and Items fill the
 * list box, while Text and SelectedItem write into the text box. The toggle button opens the
 * popup. Picking an entry writes its Value into the text box and closes the popup. Pressing Enter,
 * or leaving the control, copies the text box contents into Text and closes the popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.Controls {
    public partial class EditableComboBox : UserControl {
        public static readonly DependencyProperty ItemsSourceProperty =
           DependencyProperty.Register("ItemsSource",
                                       typeof(System.Collections.IEnumerable),
                                       typeof(EditableComboBox),
                                       new PropertyMetadata(
                                           (d, e) => ((EditableComboBox)d).ListBox.ItemsSource = (System.Collections.IEnumerable)e.NewValue));
        /// <summary>
        /// The callback reads Value off the new item, and clearing SelectedItem to null leaves the
        /// text as it is.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
           DependencyProperty.Register("SelectedItem",
                                       typeof(Item),
                                       typeof(EditableComboBox),
                                       new PropertyMetadata((d, e) => { if (e.NewValue != null) ((EditableComboBox)d).TextBox.Text = ((Item)e.NewValue).Value; }));
        /// <summary>
        /// The callback copies each new value into the text box. When OnTextChanged sets Text from
        /// the text box, the value written back is the one already there.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text",
                                        typeof(string),
                                        typeof(EditableComboBox),
                                        new PropertyMetadata((d, e) => ((EditableComboBox)d).TextBox.Text = (string)e.NewValue));
        public static readonly DependencyProperty ItemsProperty
            = DependencyProperty.Register("Items",
                                          typeof(ItemCollection),
                                          typeof(EditableComboBox),
                                          new PropertyMetadata((d, e) => ((EditableComboBox)d).OnItemsChanged((ItemCollection)e.NewValue)));

        public string Text {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public System.Collections.IEnumerable ItemsSource {
            get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public ItemCollection Items {
            get { return (ItemCollection)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }
        public Item SelectedItem {
            get { return (Item)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public EditableComboBox() {
            InitializeComponent();
            // Keeps the editor pane exactly as wide as the layout root; for example, a root
            // resized to 240 wide gives a 240-wide pane.
            LayoutRoot.SizeChanged += (s, e) => {
                EditerPane.Width = e.NewSize.Width;
            };
        }

        private void OnItemsChanged(ItemCollection items) {
            // The loop casts every element to EditableComboBoxItem, so an element of any other
            // type throws InvalidCastException. Each Content is wrapped in a new ListBoxItem and
            // appended after any entries already in the list box.
            foreach (EditableComboBoxItem item in items) {
                ListBox.Items.Add(new ListBoxItem() { Content = item.Content });
            }
        }

        private void OnComboToggleButtonClick(object sender, RoutedEventArgs e) {
            GeneralTransform transform = EditerPane.TransformToVisual(Application.Current.RootVisual);
            transform.Transform(new Point(0, EditerPane.ActualHeight));
            // A vertical offset equal to the border's height, with no horizontal offset, places
            // the list below the border. The popup's open state then follows the toggle's checked
            // state.
            _popup.VerticalOffset = Border.ActualHeight;
            _popup.HorizontalOffset = 0;
            _popup.IsOpen = Button.IsChecked.Value;
            Focus();
        }
        private void OnListBoxSelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Entries that are not Item objects give a null SelectedItem, and setting SelectedItem
            // to an item also writes that item's Value into the text box.
            SelectedItem = ListBox.SelectedItem as Item;
            // Closing the popup and unchecking the toggle together keeps the button in step with
            // the list after a pick, so the next click opens it again.
            _popup.IsOpen = false;
            Button.IsChecked = false;
        }
        private void OnGotFocus(object sender, RoutedEventArgs e) {
        }
        private void OnLostFocus(object sender, RoutedEventArgs e) {
            // Leaving the control commits the typed text by the same path that Enter takes.
            OnTextChanged();
        }
        private void OnTextChanged() {
            // Publishes the text box contents through Text, then closes the drop-down and resets
            // the toggle.
            Text = TextBox.Text;
            _popup.IsOpen = false;
            Button.IsChecked = false;
        }
        private void OnTextBoxKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            switch (e.Key) {
                case System.Windows.Input.Key.Enter:
                    OnTextChanged();
                    break;
            }
        }
    }

    public partial class EditableComboBoxItem : ContentControl {
    }
}
