/*
 * Wraps a directory combo box and Up and New buttons in one toolbar. Each dependency property
 * forwards its value to an inner control: the item source, text and filter go to the combo box,
 * and the two flags set the buttons' enabled state. Events from the inner controls are re-raised
 * as the toolbar's own events, passing on the original sender and arguments. When the drop-down
 * closes, Text is first refreshed from the combo box.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.Controls {

    public partial class ExplorerToolBar : UserControl {
        #region Public Events
        public static readonly DependencyProperty ItemsSourceProperty
           = DependencyProperty.Register("ItemsSource",
                                       typeof(System.Collections.IEnumerable),
                                       typeof(ExplorerToolBar),
                                       new PropertyMetadata((d, e) => ((ExplorerToolBar)d).DirectoryComboBox.ItemsSource = (System.Collections.IEnumerable)e.NewValue));
        public static readonly DependencyProperty TextProperty
            = DependencyProperty.Register("Text",
                                        typeof(string),
                                        typeof(ExplorerToolBar),
                                        new PropertyMetadata((d, e) => ((ExplorerToolBar)d).DirectoryComboBox.Text = (string)e.NewValue));
        /// <summary>
        /// The combo box uses this predicate to decide which entries match the typed text.
        /// </summary>
        public static readonly DependencyProperty ItemFilterProperty
            = DependencyProperty.Register("ItemFilter",
                                          typeof(AutoCompleteFilterPredicate<object>),
                                          typeof(ExplorerToolBar),
                                          new PropertyMetadata((d, e) => ((ExplorerToolBar)d).DirectoryComboBox.ItemFilter = (AutoCompleteFilterPredicate<object>)e.NewValue));

        public static readonly DependencyProperty IsUpButtonEnabledProperty
            = DependencyProperty.Register("IsUpButtonEnabled",
                                          typeof(bool),
                                          typeof(ExplorerToolBar),
                                          new PropertyMetadata((d, e) => ((ExplorerToolBar)d).UpButton.IsEnabled = (bool)e.NewValue));

        public static readonly DependencyProperty IsNewButtonEnabledProperty
            = DependencyProperty.Register("IsNewButtonEnabled",
                                          typeof(bool),
                                          typeof(ExplorerToolBar),
                                          new PropertyMetadata((d, e) => ((ExplorerToolBar)d).NewButton.IsEnabled = (bool)e.NewValue));

        /// <summary>
        /// Each event starts with an empty delegate, so the handlers below can raise it without a
        /// null check when nothing has subscribed.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<bool> DirectoryDropDownClosed = delegate { };

        public event RoutedEventHandler UpButtonClick = delegate { };

        public event RoutedEventHandler NewButtonClick = delegate { };
        #endregion

        public System.Collections.IEnumerable ItemsSource {
            get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public string Text {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public AutoCompleteFilterPredicate<object> ItemFilter {
            get { return (AutoCompleteFilterPredicate<object>)GetValue(ItemFilterProperty); }
            set { SetValue(ItemFilterProperty, value); }
        }
        public bool IsUpButtonEnabled {
            get { return (bool)GetValue(IsUpButtonEnabledProperty); }
            set { SetValue(IsUpButtonEnabledProperty, value); }
        }
        public bool IsNewButtonEnabled {
            get { return (bool)GetValue(IsNewButtonEnabledProperty); }
            set { SetValue(IsNewButtonEnabledProperty, value); }
        }

        public ExplorerToolBar() {
            InitializeComponent();
            // The registered default for both flags is false, so without these assignments the
            // properties would report false. Setting them to true runs the callbacks that enable
            // both buttons.
            IsUpButtonEnabled = true;
            IsNewButtonEnabled = true;
        }

        private void OnDirectoryComboBoxDropDownClosed(object sender, RoutedPropertyChangedEventArgs<bool> e) {
            // Text is updated before DirectoryDropDownClosed is raised, so handlers that read Text
            // already see the final combo box text. The Text callback then writes that same value
            // back into the combo box.
            Text = DirectoryComboBox.Text;
            DirectoryDropDownClosed(sender, e);
        }
        private void OnUpButtonClick(object sender, RoutedEventArgs e) {
            // The click is passed on with the inner button as sender and the original event
            // arguments; the New button handler below does the same.
            UpButtonClick(sender, e);
        }
        private void OnNewButtonClick(object sender, RoutedEventArgs e) {
            NewButtonClick(sender, e);
        }
    }

}
