/*
 * Wraps an inner ComboBox in a user control whose ItemsSource and SelectedItem dependency
 * properties forward to it, and reports the control's WPF validation state through
 * INotifyDataErrorInfo. Selection flows both ways. The SelectedItem change callback pushes the
 * value into the inner combo and raises ErrorsChanged, while OnSelectionChanged copies the inner
 * combo's choice back into SelectedItem and re-raises SelectionChanged. OnLoaded adds a two-way,
 * validating binding between the two SelectedItem values. Loaded and Unloaded of a StackPanel are
 * reported as PopupOpened and PopupClosed, carrying that panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.ComponentModel;
using Sollador.DataSpider.Framework.Util;
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor {
    public class PropertyValueColorComboBoxPopupEventArgs : EventArgs {
        private readonly Panel popupPanel;
        public PropertyValueColorComboBoxPopupEventArgs(Panel popupPanel) {
            this.popupPanel = popupPanel;
        }
        public Panel PopupPanel {
            get { return popupPanel; }
        }
    }
    public partial class PropertyValueColorComboBox : UserControl, INotifyDataErrorInfo {
        public PropertyValueColorComboBox() {
            InitializeComponent();
        }
        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged = delegate { };
        public event EventHandler<PropertyValueColorComboBoxPopupEventArgs> PopupOpened = delegate { };
        public event EventHandler<PropertyValueColorComboBoxPopupEventArgs> PopupClosed = delegate { };
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };
        /// <summary>
        /// Ignores propertyName and yields at most one message: the first validation error's
        /// content as text. Being an iterator, it reads the errors only when enumerated.
        /// </summary>
        public IEnumerable GetErrors(string propertyName) {
            if (HasErrors) {
                yield return Validation.GetErrors(this).First().ErrorContent.ToString();
            }
        }
        /// <summary>
        /// True when WPF's Validation reports any error attached to this control itself.
        /// </summary>
        public bool HasErrors {
            get {
                return Validation.GetErrors(this).Any();
            }
        }
        public IEnumerable ItemsSource {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public object SelectedItem {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
            typeof(IEnumerable), typeof(PropertyValueColorComboBox), new PropertyMetadata(delegate(DependencyObject d, DependencyPropertyChangedEventArgs e) {
                    ((PropertyValueColorComboBox) d).ComboBox.ItemsSource = (IEnumerable)e.NewValue;
                }));
        /// <summary>
        /// WPF calls this only when the value changes, so when OnSelectionChanged sets the same
        /// item back into ComboBox, the round trip stops there.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem",
            typeof(object), typeof(PropertyValueColorComboBox), new PropertyMetadata(delegate(DependencyObject d, DependencyPropertyChangedEventArgs e) {
                var propertyValueColorComboBox = (PropertyValueColorComboBox)d;
                propertyValueColorComboBox.ComboBox.SelectedItem = e.NewValue;
                propertyValueColorComboBox.NotifyErrorsChanged();
            }));
        public void NotifyErrorsChanged() {
            ErrorsChanged(this, new DataErrorsChangedEventArgs("SelectedItem"));
        }
        /// <summary>
        /// Copies before forwarding, so SelectionChanged subscribers already see the new
        /// SelectedItem; sender and args are the inner combo's.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e) {
            SelectedItem = ComboBox.SelectedItem;
            SelectionChanged(sender, e);
        }
        private void OnPopupPanelLoaded(object sender, RoutedEventArgs e) {
            // The cast requires the sender to be a StackPanel.
            PopupOpened(this, new PropertyValueColorComboBoxPopupEventArgs((StackPanel)sender));
        }
        private void OnPopupPanelUnloaded(object sender, RoutedEventArgs e) {
            PopupClosed(this, new PropertyValueColorComboBoxPopupEventArgs((StackPanel)sender));
        }
        /// <summary>
        /// With every validation flag on, conversion exceptions and IDataErrorInfo or
        /// INotifyDataErrorInfo errors from this binding surface as validation errors.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e) {
            ComboBox.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedItem") {
                Source = this,
                Mode = BindingMode.TwoWay,
                NotifyOnValidationError = true,
                ValidatesOnExceptions = true,
                ValidatesOnDataErrors = true,
                ValidatesOnNotifyDataErrors = true
            });
        }
    }
}
