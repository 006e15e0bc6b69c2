/*
 * Wraps an inner combo box in a user control that the property editor can bind to and validate.
 * The ItemsSource and SelectedItem dependency properties push each new value into the inner combo
 * box. On load, a two-way binding copies the combo box's selection back into SelectedItem and
 * turns on every validation flag. Each SelectedItem change raises ErrorsChanged, and HasErrors and
 * GetErrors read the WPF validation errors attached to this control. Selection changes and the
 * popup panel's load and unload are passed on to the host as SelectionChanged, PopupOpened and
 * PopupClosed.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    public partial class PropertyValueImageComboBox : UserControl, INotifyDataErrorInfo
    {
        public PropertyValueImageComboBox()
        {
            InitializeComponent();
        }

        #region INotifyDataErrorInfo メンバ

        public event System.EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Yields at most one message, the ErrorContent of the first validation error on this
        /// control, whatever propertyName is passed, and yields nothing when HasErrors is false.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (HasErrors)
            {
                yield return         ((ValidationError) Validation.GetErrors(this).First()).ErrorContent.ToString();
            }
        }

        public bool HasErrors
        {
            get { return Validation.GetErrors(this).Any(); }
        }

        #endregion

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable) GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// Always names SelectedItem, so listeners query the errors of that property only.
        /// </summary>
        public void NotifyErrorsChanged()
        {
            if (ErrorsChanged != null)
            {
                ErrorsChanged(this, new DataErrorsChangedEventArgs("SelectedItem"));
            }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// The change callback hands each new collection straight to the inner combo box, so this
        /// control keeps no list of its own.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
                "ItemsSource", typeof (IEnumerable), typeof (PropertyValueImageComboBox),
                new PropertyMetadata((d, e) => { ((ItemsControl) ((PropertyValueImageComboBox) d).ComboBox).ItemsSource = (IEnumerable) e.NewValue; })
                )
            ;

        /// <summary>
        /// The change callback moves the new value into the inner selection and then raises
        /// ErrorsChanged, so the error display refreshes on every change, including values set from
        /// code.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(
                "SelectedItem", typeof (object), typeof (PropertyValueImageComboBox),
                new PropertyMetadata((d, e) =>
                                         {
                                             var target = (PropertyValueImageComboBox) d;
                                             ((Selector) target.ComboBox).SelectedItem = e.NewValue;
                                             target.NotifyErrorsChanged();
                                         })
                );

        /// <summary>
        /// Copying the inner selection into SelectedItem runs its change callback, which writes the
        /// same value back and raises ErrorsChanged; subscribers then get the inner sender and
        /// arguments unchanged.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedItem = ((Selector) ComboBox).SelectedItem;

            if (SelectionChanged != null)
            {
                SelectionChanged(sender, e);
            }
        }

        public event System.EventHandler<PropertyValueImageComboBoxPopupEventArgs> PopupOpened;

        /// <summary>
        /// The sender is cast to StackPanel, so attaching this handler to any other element type
        /// throws InvalidCastException.
        /// </summary>
        private void OnPopupPanelLoaded(object sender, RoutedEventArgs e)
        {
            if (PopupOpened != null)
            {
                PopupOpened(this, new PropertyValueImageComboBoxPopupEventArgs((StackPanel) sender));
            }
        }

        public event System.EventHandler<PropertyValueImageComboBoxPopupEventArgs> PopupClosed;

        private void OnPopupPanelUnloaded(object sender, RoutedEventArgs e)
        {
            if (PopupClosed != null)
            {
                PopupClosed(this, new PropertyValueImageComboBoxPopupEventArgs((StackPanel) sender));
            }
        }

        /// <summary>
        /// Runs on every Loaded event; SetBinding replaces any earlier binding on the property, so
        /// repeated loads leave a single binding in place.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ComboBox.SetBinding(
                Selector.SelectedItemProperty,
                new Binding("SelectedItem")
                    {
                        Source = this,
                        Mode = BindingMode.TwoWay,
                        NotifyOnValidationError = true,
                        ValidatesOnExceptions = true,
                        ValidatesOnDataErrors = true,
                        ValidatesOnNotifyDataErrors = true,
                    }
                )
                ;
        }
    }

    /// <summary>
    /// Hands popup subscribers the panel the popup shows, so they can read or fill its content.
    /// </summary>
    public class PropertyValueImageComboBoxPopupEventArgs : System.EventArgs
    {
        private readonly Panel popupPanel;

        public PropertyValueImageComboBoxPopupEventArgs(Panel popupPanel)
        {
            this.popupPanel = popupPanel;
        }

        public Panel PopupPanel
        {
            get { return popupPanel; }
        }
    }
}
