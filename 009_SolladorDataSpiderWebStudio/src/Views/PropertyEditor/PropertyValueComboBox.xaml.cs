/*
 * Wraps an inner ComboBox in a user control. ItemsSource and SelectedItem are dependency
 * properties forwarded to it, SelectedIndex and DisplayMemberPath read and write it directly, and
 * DefaultText is written into a TextBlock named DefaultValueText. Selection round-trips through
 * the SelectedItem change callback and OnSelectionChanged, and INotifyDataErrorInfo reports the
 * control's WPF validation errors. OnLoaded first applies DefaultText, then binds the inner
 * SelectedItem two-way to this control's with validation enabled. A popup StackPanel's Loaded and
 * Unloaded become PopupOpened and PopupClosed.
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
    public class PropertyValueComboBoxPopupEventArgs : EventArgs {
        private readonly Panel popupPanel;
        public PropertyValueComboBoxPopupEventArgs(Panel popupPanel) {
            this.popupPanel = popupPanel;
        }
        public Panel PopupPanel {
            get { return popupPanel; }
        }
    }
    public partial class PropertyValueComboBox : UserControl, INotifyDataErrorInfo {
        public PropertyValueComboBox() {
            InitializeComponent();
        }
        public event SelectionChangedEventHandler SelectionChanged = delegate { };
        public event EventHandler<PropertyValueComboBoxPopupEventArgs> PopupOpened = delegate { };
        public event EventHandler<PropertyValueComboBoxPopupEventArgs> PopupClosed = delegate { };
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };
        /// <summary>
        /// Ignores propertyName and lazily yields at most one message, the first validation error's
        /// content as text.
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
        /// <summary>
        /// Plain pass-throughs rather than dependency properties, so they cannot be binding targets
        /// and raise no change notification of their own.
        /// </summary>
        public int SelectedIndex {
            get { return ComboBox.SelectedIndex; }
            set { ComboBox.SelectedIndex = value; }
        }
        public string DisplayMemberPath {
            get { return ComboBox.DisplayMemberPath; }
            set { ComboBox.DisplayMemberPath = value; }
        }
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
            typeof(IEnumerable), typeof(PropertyValueComboBox), new PropertyMetadata(delegate(DependencyObject d, DependencyPropertyChangedEventArgs e) {
                    ((PropertyValueComboBox) d).ComboBox.ItemsSource = (IEnumerable)e.NewValue;
                }));
        /// <summary>
        /// Runs only when the value changes, so echoing the inner combo's own selection back into
        /// it ends the round trip.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem",
            typeof(object), typeof(PropertyValueComboBox), new PropertyMetadata(delegate(DependencyObject d, DependencyPropertyChangedEventArgs e) {
                var propertyValueComboBox = (PropertyValueComboBox)d;
                propertyValueComboBox.ComboBox.SelectedItem = e.NewValue;
                propertyValueComboBox.NotifyErrorsChanged();
            }));
        /// <summary>
        /// Empty until set, so an unset control writes an empty string into the text block.
        /// </summary>
        private string defaultText = string.Empty;

        /// <summary>
        /// Setting it applies the text at once when the text block can be found.
        /// </summary>
        public string DefaultText {
            get { return defaultText; }
            set {
                defaultText = value;
                ApplyDefaultText();
            }
        }

        public void NotifyErrorsChanged() {
            ErrorsChanged(this, new DataErrorsChangedEventArgs("SelectedItem"));
        }
        /// <summary>
        /// Looks up the text block by name through ControlUtil.FindChild and writes nothing when
        /// the lookup returns null.
        /// </summary>
        private void ApplyDefaultText() {
            var textBlock = (TextBlock)ControlUtil.FindChild(this, delegate(DependencyObject d) {
                return ((FrameworkElement)d).Name == "DefaultValueText";
            });
            if (textBlock != null) {
                textBlock.Text = DefaultText;
            }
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
            PopupOpened(this, new PropertyValueComboBoxPopupEventArgs((StackPanel)sender));
        }
        private void OnPopupPanelUnloaded(object sender, RoutedEventArgs e) {
            PopupClosed(this, new PropertyValueComboBoxPopupEventArgs((StackPanel)sender));
        }
        private void OnLoaded(object sender, RoutedEventArgs e) {
            // Applied here because a DefaultText set before loading may not have found its text
            // block.
            ApplyDefaultText();
            // With every validation flag on, conversion exceptions and data-error interface errors
            // from this binding surface as validation errors.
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
