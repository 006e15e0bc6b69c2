/*
 * Builds image combo-box editors for a field constraint whose choices arrive as an Item array
 * under the "items" key. CreateEditor and CreateCellEditor both wrap the field's property in the
 * private editor. That editor's CreateControl makes a view model and binds it as the control's
 * DataContext, and SetConstraint then fills it with items, an error and a selection. The view
 * model keeps no selection of its own: reading SelectedItem matches property.Value against Items,
 * and writing it copies the matched item's Value into the property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class ImageMultiEditorFactory : FieldConstraintEditorFactory
    {
        public ImageMultiEditorFactory()
        {
        }

        #region FieldConstraintEditorFactory 멤버

        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            return new ImageComboBoxFieldEditor(field.Property, context);
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            // The column reuses the same "items" array as its combo-box choices; the cast throws
            // InvalidCastException if that key holds something other than an Item array.
            Item[] items = (Item[])column["items"];
            return TableColumnProviderFactory.CreateComboBoxColumn<TColumn>(column, items);
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            // Cells get the same editor as the form, so table cells and form fields share one
            // selection logic.
            return new ImageComboBoxFieldEditor(field.Property, context);
        }

        #endregion

        private class ImageComboBoxFieldEditor : FieldConstraintEditor
        {
            public ImageComboBoxFieldEditor(Property property, EditorContext context)
                : base(property, context)
            {
            }

            public SimpleProperty SimpleProperty
            {
                get
                {
                    // Throws InvalidCastException if the property is not a SimpleProperty; the
                    // view model needs its Value.
                    return (SimpleProperty)Property;
                }
            }

            public ImageComboBoxViewModel ViewModel
            {
                get;
                set;
            }

            protected override Control CreateControl()
            {
                // Each call replaces the earlier view model, and SetConstraint dereferences
                // ViewModel, so CreateControl must have run before SetConstraint.
                ViewModel = new ImageComboBoxViewModel(SimpleProperty);
                ImageComboBoxField control = new ImageComboBoxField()
                {
                    DataContext = ViewModel
                };

                return control;
            }

            public override void SetConstraint(FieldConstraint constraint)
            {
                base.SetConstraint(constraint);
                // A null message clears the error, because HasErrors only checks errorMessage !=
                // null.
                ViewModel.ErrorMessage = constraint.HasError ? constraint.ErrorMessage : null;

                ImageComboBoxField control = (ImageComboBoxField)Control;

                Item[] items = (Item[])constraint["items"];
                // The Items setter skips the change notification when the new array matches the
                // current one item by item.
                ViewModel.Items = items;

                // The selection is chosen in three tiers: the item matching the property's current
                // value, else the item matching the constraint's initialValue, else the first
                // item. With items A, B, C, no match on the property and initialValue "B", B is
                // chosen; with no initialValue, A is chosen.
                Item selectedItem = null;
                foreach (Item item in items)
                {
                    // object.Equals lets a null property value be compared without throwing.
                    if (object.Equals(SimpleProperty.Value, item.Value))
                    {
                        selectedItem = item;
                        break;
                    }
                }

                if (selectedItem == null)
                {
                    // [join:SelectedIndexChanged] 최초 값 지정
                    string initialValue = (string)constraint["initialValue"];
                    // A null or empty initialValue skips straight to the first-item fallback.
                    if (!string.IsNullOrEmpty(initialValue))
                    {
                        foreach (Item item in items)
                        {
                            if (initialValue.Equals(item.Value))
                            {
                                selectedItem = item;
                                break;
                            }
                        }
                    }
                }

                // The length check keeps an empty list from indexing out of range; with no items
                // nothing is selected.
                if (selectedItem == null && items.Length > 0)
                {
                    selectedItem = items[0];
                }

                if (selectedItem != null)
                {
                    // Assigning through the view model writes the chosen Value back into the
                    // property, so a fallback choice also changes the stored value.
                    ViewModel.SelectedItem = selectedItem;
                }
            }
        }

        public class ImageComboBoxViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
        {
            /// <summary>
            /// The property is the only store of the selection; SelectedItem is derived from its
            /// Value on each read.
            /// </summary>
            private readonly SimpleProperty property;

            private Item[] items;

            /// <summary>
            /// Starting each event with an empty delegate lets it be raised without a null check.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged = delegate { };
            public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

            private string errorMessage;

            public ImageComboBoxViewModel(SimpleProperty property)
            {
                this.property = property;

                // The handler casts e.NewValue to SimpleProperty and reads its Value, so it
                // expects the event to carry the property itself; assigning SelectedItem to the
                // match raises the SelectedItem notification so bound controls refresh.
                property.PropertyValueChanged += (s, e) =>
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
                get
                {
                    return items;
                }
                set
                {
                    // Returning early avoids raising Items when SetConstraint passes an equal
                    // array again.
                    if (AreItemsSame(value))
                        return;

                    items = value;
                    NotifyPropertyChanged("Items");
                }
            }

            public Item SelectedItem
            {
                get
                {
                    // Recomputed on every read from property.Value; returns null when Items is
                    // null or empty or no item matches.
                    if (Items != null && Items.Length > 0)
                    {
                        foreach (Item item in Items)
                        {
                            if (item.Value.Equals(property.Value))
                                return item;
                        }
                    }

                    return null;
                }
                set
                {
                    // Only a value that matches an item in Items reaches the property, but the
                    // notification is raised even when nothing matched.
                    if (Items != null && Items.Length > 0)
                    {
                        foreach (Item item in Items)
                        {
                            if (item.Value.Equals(value.Value))
                            {
                                property.Value = item.Value;
                                break;
                            }
                        }
                    }

                    NotifyPropertyChanged("SelectedItem");
                }
            }

            public string ErrorMessage
            {
                get
                {
                    return errorMessage;
                }
                set
                {
                    errorMessage = value;
                    // The change is always raised for "Items", and GetErrors ignores the name it
                    // is given, so the message is returned for whichever property asks.
                    ErrorsChanged(this, new DataErrorsChangedEventArgs("Items"));
                }
            }

            #region INotifyDataErrorInfo 멤버

            public IEnumerable GetErrors(string propertyName)
            {
                // With no message this yields nothing, giving an empty sequence rather than null.
                if (HasErrors)
                {
                    yield return ErrorMessage;
                }
            }

            public bool HasErrors
            {
                get
                {
                    return errorMessage != null;
                }
            }

            #endregion

            private bool AreItemsSame(Item[] array)
            {
                // Items are compared field by field through the lambda, by Value, DisplayString
                // and Enabled, rather than by reference.
                return ArrayUtil.Equals<Item>(items, array, (item1, item2) =>
                    {
                        return item1.Value == item2.Value && item1.DisplayString == item2.DisplayString && item1.Enabled == item2.Enabled;
                    });
            }

            private void NotifyPropertyChanged(string propertyName)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
