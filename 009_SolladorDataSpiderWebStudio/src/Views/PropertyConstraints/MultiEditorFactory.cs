/*
 * Chooses and builds the editor for a field whose allowed values come from a fixed list of items,
 * read from the field constraint's "items" entry. CreateEditor picks a drop-down, a horizontal or
 * vertical radio-button group, or an auto-completing drop-down from the constraint's "style" text,
 * while table cells and grid columns get a plain drop-down. Each editor creates its control first
 * and then, in SetConstraint, fills it with the items and selects the one matching the property's
 * current value. User selections write the chosen item's value back into the SimpleProperty, and
 * the property's change event moves the selection back in step.
 */
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;
using Infragistics.Controls.Grids;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class MultiEditorFactory : FieldConstraintEditorFactory
    {
        public MultiEditorFactory()
        {
        }

        /// <summary>
        /// The style text must match one of the listed cases exactly, including letter case; any
        /// other value, null included, reaches the default branch and throws NotSupportedException.
        /// </summary>
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            string style = (string)field.FieldConstraint["style"];
            switch (style)
            {
                case "COMBOBOX":
                    return new ComboBoxFieldEditor(field.Property, context);
                case "RADIOBUTTON":
                    return new RadioButtonFieldEditor(field.Property, context);
                case "VIRTICAL_RADIOBUTTON":
                    return new VerticalRadioButtonFieldEditor(field.Property, context);
                case "LIST":
                    throw new NotImplementedException("style LIST is not supported.");
                case "COMBOBOX_AUTOCOMP":
                    return new AutoCompletionComboBoxFieldEditor(field.Property, context);
                default:
                    throw new NotSupportedException(string.Format("style {0} is not supported.", style)); ;
            }
        }

        /// <summary>
        /// Builds the grid column from the same "items" array the editors use; the constraint must
        /// hold an Item[] under that key or the cast throws.
        /// </summary>
        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            Item[] items = (Item[])column["items"];
            return TableColumnProviderFactory.CreateComboBoxColumn<TColumn>(column, items);
        }

        /// <summary>
        /// Cells ignore the style entry and always get the plain drop-down, so a field styled as
        /// radio buttons still edits as a combo box inside a table.
        /// </summary>
        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return new ComboBoxFieldEditor(field.Property, context);
        }

        /// <summary>
        /// Drop-down editor: the control binds to a ComboBoxViewModel, and SetConstraint decides
        /// which item starts out selected.
        /// </summary>
        private class ComboBoxFieldEditor : FieldConstraintEditor
        {
            public ComboBoxFieldEditor(Property property, EditorContext context)
                : base(property, context)
            {
            }

            public SimpleProperty SimpleProperty { get { return (SimpleProperty)Property; } }

            public ComboBoxViewModel ViewModel { get; set; }

            /// <summary>
            /// The view model is created here, so ViewModel stays null until the control exists;
            /// SetConstraint reads it and depends on this having run first.
            /// </summary>
            protected override Control CreateControl()
            {
                this.ViewModel = new ComboBoxViewModel(SimpleProperty);
                ComboBoxField field = new ComboBoxField()
                {
                    DataContext = this.ViewModel
                };
                return field;
            }

            public override void SetConstraint(FieldConstraint constraint)
            {
                base.SetConstraint(constraint);

                // A constraint without an error resets the message to null, which HasErrors reads
                // as no error.
                this.ViewModel.ErrorMessage = constraint.HasError
                    ? constraint.ErrorMessage
                    : null;

                ComboBoxField field = (ComboBoxField)Control;
                Item[] items = (Item[])constraint["items"];
                ViewModel.Items = items;

                // The selection is picked in order of preference: the item equal to the current
                // value, then the item equal to initialValue, then the first item. For example,
                // with items A and B, a current value X and initialValue B, the first loop finds
                // nothing and the second picks B.
                Item matchedItem = null;
                foreach (Item item in items)
                {
                    if (object.Equals(SimpleProperty.Value, item.Value))
                    {
                        matchedItem = item;
                        break;
                    }
                }

                if (matchedItem == null)
                {
                    // If initialValue exists, select the item that matches initialValue.
                    string initialValue = (string)constraint["initialValue"];
                    if (!string.IsNullOrEmpty(initialValue))
                    {
                        foreach (Item item in items)
                        {
                            if (initialValue.Equals(item.Value))
                            {
                                matchedItem = item;
                                break;
                            }
                        }
                    }
                }

                // If matched item is not found
                if (matchedItem == null)
                {
                    if (items.Length > 0)
                    {
                        // If items is above 0, set first item as selectedItem.
                        matchedItem = items[0];
                    }
                    else
                    {
                        // If items' size is 0, show the current value as default text.
                        field.DefaultText = SimpleProperty.Value;
                    }
                }

                // Setting SelectedItem writes the item's value into the property, so falling back
                // to initialValue or to the first item changes the property itself, not only what
                // is shown.
                if (matchedItem != null)
                {
                    ViewModel.SelectedItem = matchedItem;
                }
            }
        }

        /// <summary>
        /// Exposes the items and the selection to the drop-down. The selection is not stored: the
        /// getter derives it from the property's value each time, and the setter writes to the
        /// property.
        /// </summary>
        public class ComboBoxViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
        {
            private readonly SimpleProperty property;
            private Item[] items;
            private string errorMessage;

            public event PropertyChangedEventHandler PropertyChanged = delegate { };
            public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

            public ComboBoxViewModel(SimpleProperty property)
            {
                this.property = property;
                // Keeps the selection in step when the property is changed elsewhere; the event's
                // NewValue is cast to SimpleProperty to read the new value, and when no item
                // matches, the selection is left alone with no notification.
                this.property.PropertyValueChanged += delegate(object s, Models.Properties.PropertyChangedEventArgs e)
                {
                    if (Items != null && Items.Length > 0)
                    {
                        foreach (Item item in Items)
                        {
                            if (item.Value.Equals(((SimpleProperty)e.NewValue).Value))
                            {
                                SelectedItem = item;
                                return;
                            }
                        }
                    }
                };
            }

            public Item[] Items
            {
                get { return this.items; }
                set
                {
                    // An array matching the current one in each item's value, display text and
                    // enabled flag raises no change notification, so re-applying the same
                    // constraint does not rebind the list.
                    if (this.AreItemsSame(value))
                    {
                        return;
                    }
                    this.items = value;
                    NotifyPropertyChanged("Items");
                }
            }

            public Item SelectedItem
            {
                get
                {
                    // Returns the first item whose value equals the property's value, or null when
                    // there are no items or none matches.
                    if (Items != null && Items.Length > 0)
                    {
                        foreach (Item item in Items)
                        {
                            if (item.Value.Equals(this.property.Value))
                            {
                                return item;
                            }
                        }
                    }
                    return null;
                }
                set
                {
                    // The property is written only when the given item's value matches one of
                    // Items; PropertyChanged is raised either way, so the view re-reads the getter
                    // and shows the selection the property really holds.
                    if (Items != null && Items.Length > 0)
                    {
                        foreach (Item item in Items)
                        {
                            if (item.Value.Equals(value.Value))
                            {
                                this.property.Value = item.Value;
                                break;
                            }
                        }
                    }
                    NotifyPropertyChanged("SelectedItem");
                }
            }

            public string ErrorMessage
            {
                get { return this.errorMessage; }
                // Errors are always reported under the "Items" name; GetErrors ignores the name it
                // is asked about and yields the one message whenever one is set, or nothing
                // otherwise.
                set
                {
                    this.errorMessage = value;
                    this.ErrorsChanged(this, new DataErrorsChangedEventArgs("Items"));
                }
            }

            public IEnumerable GetErrors(string propertyName)
            {
                if (this.HasErrors)
                {
                    yield return this.ErrorMessage;
                }
            }

            public bool HasErrors
            {
                get { return this.errorMessage != null; }
            }

            private bool AreItemsSame(Item[] array)
            {
                return ArrayUtil.Equals(this.items, array, (item1, item2) => item1.Value == item2.Value && item1.DisplayString == item2.DisplayString && item1.Enabled == item2.Enabled);
            }

            private void NotifyPropertyChanged(string propertyName)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Shared logic for the two radio-button layouts; subclasses supply the control, the
        /// spacing between buttons and how buttons are cleared and added.
        /// </summary>
        private abstract class RadioButtonFieldEditorBase : FieldConstraintEditor
        {
            public RadioButtonFieldEditorBase(Property property, EditorContext context)
                : base(property, context)
            {
            }

            public SimpleProperty SimpleProperty { get { return (SimpleProperty)Property; } }

            protected abstract Thickness RadioButtonMargin { get; }

            public override void SetConstraint(FieldConstraint constraint)
            {
                base.SetConstraint(constraint);

                // All buttons are rebuilt from the items each time a constraint is applied, so
                // buttons from an earlier item list never remain.
                this.Clear();
                foreach (Item item in (Item[])constraint["items"])
                {
                    RadioButton radio = this.CreateRadioButton(constraint, item);
                    Add(radio);
                }
                // With an empty current value the first button is checked, and its Checked handler
                // then writes that item's value into the property.
                if (string.IsNullOrEmpty(SimpleProperty.Value))
                {
                    RadioButtonField control = (RadioButtonField)Control;
                    if (control.LayoutRoot.Children.Count > 0)
                    {
                        RadioButton radio = (RadioButton)control.LayoutRoot.Children[0];
                        radio.IsChecked = true;
                    }
                }
            }

            protected abstract void Clear();
            protected abstract void Add(RadioButton radio);

            /// <summary>
            /// The button's Name holds the item value, which the subclasses' change handlers
            /// compare against the new property value, and using the label as GroupName keeps the
            /// buttons of one field mutually exclusive. Enabled is text parsed with Boolean.Parse,
            /// so it must read true or false in any letter case, or the parse throws.
            /// </summary>
            private RadioButton CreateRadioButton(FieldConstraint fieldConstraint, Item item)
            {
                RadioButton radio = new RadioButton()
                {
                    Name = item.Value,
                    GroupName = (string)fieldConstraint["label"],
                    Content = item.DisplayString,
                    Margin = this.RadioButtonMargin,
                    IsEnabled = Boolean.Parse(item.Enabled)
                };

                // The value is copied into a local so each handler keeps its own item's value; the
                // equality check skips writing a value the property already holds.
                string value = item.Value;
                radio.IsChecked = object.Equals(SimpleProperty.Value, value);
                radio.Checked += delegate(object sender, RoutedEventArgs args)
                {
                    if (!object.Equals(SimpleProperty.Value, value))
                    {
                        SimpleProperty.Value = value;
                    }
                };

                return radio;
            }
        }

        /// <summary>
        /// Lays the buttons out side by side, each with 5 units of space on its left and right.
        /// </summary>
        private class RadioButtonFieldEditor : RadioButtonFieldEditorBase
        {
            public RadioButtonFieldEditor(Property property, EditorContext context)
                : base(property, context)
            {
                // When the property changes, checks the button whose Name equals the new value and
                // unchecks the rest; a value matching no button leaves every button unchecked.
                property.PropertyValueChanged += delegate(object s, Models.Properties.PropertyChangedEventArgs e)
                {
                    foreach (RadioButton radio in ((RadioButtonField)Control).LayoutRoot.Children)
                    {
                        radio.IsChecked = radio.Name.Equals(((SimpleProperty)e.NewValue).Value);
                    }
                };
            }

            protected override Control CreateControl()
            {
                return new RadioButtonField();
            }

            protected override Thickness RadioButtonMargin
            {
                get { return new Thickness(5d, 0d, 5d, 0d); }
            }

            protected override void Clear()
            {
                RadioButtonField control = (RadioButtonField)Control;
                control.LayoutRoot.Children.Clear();
            }

            protected override void Add(RadioButton radio)
            {
                RadioButtonField control = (RadioButtonField)Control;
                control.LayoutRoot.Children.Add(radio);
            }
        }

        /// <summary>
        /// Same behaviour as the horizontal editor, but the buttons are stacked, each with 5 units
        /// of space above and below.
        /// </summary>
        private class VerticalRadioButtonFieldEditor : RadioButtonFieldEditorBase
        {
            public VerticalRadioButtonFieldEditor(Property property, EditorContext context)
                : base(property, context)
            {
                property.PropertyValueChanged += delegate(object s, Models.Properties.PropertyChangedEventArgs e)
                {
                    foreach (RadioButton radio in ((VerticalRadioButtonField)Control).LayoutRoot.Children)
                    {
                        radio.IsChecked = radio.Name.Equals(((SimpleProperty)e.NewValue).Value);
                    }
                };
            }

            protected override Control CreateControl()
            {
                return new VerticalRadioButtonField();
            }

            protected override Thickness RadioButtonMargin
            {
                get { return new Thickness(0d, 5d, 0d, 5d); }
            }

            protected override void Clear()
            {
                VerticalRadioButtonField control = (VerticalRadioButtonField)Control;
                control.LayoutRoot.Children.Clear();
            }

            protected override void Add(RadioButton radio)
            {
                VerticalRadioButtonField control = (VerticalRadioButtonField)Control;
                control.LayoutRoot.Children.Add(radio);
            }
        }

        /// <summary>
        /// Drop-down with typed auto-completion; the property is written when the list closes, not
        /// on each keystroke.
        /// </summary>
        private class AutoCompletionComboBoxFieldEditor : FieldConstraintEditor
        {
            private IVariableInputAssistant variableInputAssistant;

            public AutoCompletionComboBoxFieldEditor(Property property, EditorContext context)
                : base(property, context)
            {
            }

            public SimpleProperty SimpleProperty { get { return (SimpleProperty)Property; } }

            protected override Control CreateControl()
            {
                AutoCompletionComboBoxField field = new AutoCompletionComboBoxField();
                // When the list closes, the selected item's value becomes the property value, or
                // an empty string if nothing is selected; an unchanged value is not written again.
                field.comboBox.DropDownClosed += delegate(object sender, RoutedPropertyChangedEventArgs<bool> args)
                {
                    Item item = (Item)field.comboBox.SelectedItem;
                    string value = item != null ? item.Value : "";
                    if (!object.Equals(SimpleProperty.Value, value))
                    {
                        SimpleProperty.Value = value;
                    }
                };

                // Only when the context offers variable input help: a chosen variable's expression
                // is inserted into the text box found inside the combo box.
                if (this.EditorContext.HasVariableInputAssistant())
                {
                    variableInputAssistant = this.EditorContext.CreateVariableInputAssistant();
                    variableInputAssistant.VariableSelected += delegate(object s, VariableSelectedEventArgs e)
                    {
                        // (Packaged version of TextBox) <- (ComboBox) <- control <- handler
                        TextBox textBox = ControlUtil.FindChild<TextBox>(e.Control);
                        VariableInputAssistantUtil.Insert(textBox, e.Expression);
                    };
                    variableInputAssistant.AttachTo(field.comboBox);
                }

                return field;
            }

            /// <summary>
            /// Each call replaces the data context with a new view model built from the items, then
            /// selects the item matching the current value and shows its display text through
            /// Current. The loop does not stop at a match, so with duplicate values the last one
            /// wins; with no match Current stays empty.
            /// </summary>
            public override void SetConstraint(FieldConstraint constraint)
            {
                base.SetConstraint(constraint);
                AutoCompletionComboBoxField control = (AutoCompletionComboBoxField)this.Control;

                AutoCompletionComboBoxViewModel vm = new AutoCompletionComboBoxViewModel((Item[]) constraint["items"]);
                control.LayoutRoot.DataContext = vm;

                Item[] items = (Item[])constraint["items"];
                foreach (Item item in items)
                {
                    if (object.Equals(SimpleProperty.Value, item.Value))
                    {
                        control.comboBox.SelectedItem = item;
                        vm.Current = item.DisplayString;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Backs the auto-completing drop-down: Current holds the text shown, and Items holds the
    /// choices.
    /// </summary>
    public class AutoCompletionComboBoxViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        private string current = "";
        private readonly ObservableCollection<Item> itemCollection = new ObservableCollection<Item>();
        public AutoCompletionComboBoxViewModel()
        {
        }

        /// <summary>
        /// The array is copied into the observable collection once, so later changes to the array
        /// do not reach the list.
        /// </summary>
        public AutoCompletionComboBoxViewModel(Item[] items)
        {
            foreach (Item item in items)
            {
                itemCollection.Add(item);
            }
        }

        public string Current
        {
            get { return this.current; }
            set
            {
                this.current = value;
                this.NotifyPropertyChanged("Current");
            }
        }

        public ObservableCollection<Item> Items
        {
            get { return itemCollection; }
        }

        /// <summary>
        /// The filter accepts every item whatever text is typed, so the drop-down always lists all
        /// choices; each read creates a new delegate.
        /// </summary>
        public static AutoCompleteFilterPredicate<Object> AutoComboFilter
        {
            get { return new AutoCompleteFilterPredicate<Object>((text, value) => true); }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
