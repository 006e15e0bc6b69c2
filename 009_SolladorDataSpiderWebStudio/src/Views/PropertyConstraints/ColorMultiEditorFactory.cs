/*
 * Builds combo box editors whose choices come from the constraint's "items" list, for both fields
 * and table cells, and builds combo box columns from the same list. The nested editor wraps the
 * simple property in a ColorComboBoxViewModel. On each SetConstraint it pushes the error message
 * and the item list into that view model and then picks a selection. The view model keeps no
 * selection of its own: SelectedItem is read from, and written to, the property value by matching
 * Item.Value, and it re-announces the selection when the property changes. Errors are exposed
 * through INotifyDataErrorInfo under the name "Items".
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using System.ComponentModel;
using System.Collections;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class ColorMultiEditorFactory : FieldConstraintEditorFactory
    {
        public ColorMultiEditorFactory()
        {
        }

        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            return new ColorComboBoxFieldEditor(field.Property, context);
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            // The cast assumes "items" holds an Item array, the same list the cell and field
            // editors read.
            Item[] items = (Item[])column["items"];
            return TableColumnProviderFactory.CreateComboBoxColumn<TColumn>(column, items);
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
           return new ColorComboBoxFieldEditor(field.Property, context);
        }

        private class ColorComboBoxFieldEditor : FieldConstraintEditor
        {
            public ColorComboBoxFieldEditor(Property property, EditorContext context) : base(property, context)
            {
            }

            public SimpleProperty SimpleProperty
            {
                get { return (SimpleProperty)Property; }
            }

            public ColorComboBoxViewModel ViewModel { get; set; }

            protected override Control CreateControl()
            {
                ViewModel = new ColorComboBoxViewModel(SimpleProperty);
                // ViewModel is created here, so SetConstraint depends on the control having been
                // created first.
                return new ColorComboBoxField { DataContext = ViewModel };
            }

            public override void SetConstraint(FieldConstraint constraint)
            {
                base.SetConstraint(constraint);

                // A null message clears the error, because HasErrors only checks for null.
                ViewModel.ErrorMessage = constraint.HasError ? constraint.ErrorMessage : null;
                ColorComboBoxField field = (ColorComboBoxField)Control;
                Item[] items = (Item[])constraint["items"];
                ViewModel.Items = items;
                // The selection falls back in three steps: the item matching the current value,
                // then the item matching "initialValue", then the first item. For example, with
                // value "red", items [blue, green] and initialValue "green", green is selected;
                // with no initialValue, blue is selected.
                Item item = null;
                foreach (Item itemTemp in items)
                {
                    // object.Equals accepts a null property value here, whereas the fallback
                    // comparisons call Equals on the values themselves.
                    if (object.Equals(SimpleProperty.Value, itemTemp.Value))
                    {
                        item = itemTemp;
                        break;
                    }
                }
                if (item == null)
                {
                    string initialValue = (string)constraint["initialValue"];
                    if (!String.IsNullOrEmpty(initialValue))
                    {
                        foreach (Item itemTemp in items)
                        {
                            if (initialValue.Equals(itemTemp.Value))
                            {
                                item = itemTemp;
                                break;
                            }
                        }
                    }
                }
                if (item == null && items.Length > 0)
                {
                    item = items[0];
                }
                if (item != null)
                {
                    // Setting SelectedItem writes the item's value into the property, so a
                    // fallback choice also changes the stored value; with an empty list nothing is
                    // selected and the property is left unchanged.
                    ViewModel.SelectedItem = item;
                }
            }
        }


        public class ColorComboBoxViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
        {
            private readonly SimpleProperty property;
            private Item[] items;
            private string errorMessage;

            public ColorComboBoxViewModel(SimpleProperty property)
            {
                this.property = property;
                // When the property changes, the item that matches the new value is assigned to
                // SelectedItem, which writes the value back and raises PropertyChanged; if no item
                // matches, nothing is announced. The handler casts NewValue to SimpleProperty.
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
                get { return items; }
                set
                {
                    // Skips both the assignment and the notification when the new list pairs up
                    // with the current one on Value, DisplayString and Enabled.
                    if (AreItemsSame(value))
                    {
                        return;
                    }
                    items = value;
                    NotifyPropertyChanged("Items");
                }
            }

            public Item SelectedItem
            {
                get
                {
                    // Derived from the property value on every read, so it returns null when Items
                    // is null, Items is empty, or no item's Value equals the property value.
                    if (Items != null && Items.Length > 0)
                    {
                        foreach (Item item in Items)
                        {
                            if (item.Value.Equals(property.Value))
                            {
                                return item;
                            }
                        }
                    }
                    return null;
                }
                set
                {
                    // Only a value present in Items is written to the property, yet the
                    // notification fires even when nothing matched; value must not be null while
                    // Items is non-empty, because value.Value is read.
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
                    // Errors are announced under "Items", and GetErrors answers for any name, so
                    // every binding on this view model sees the same message.
                    ErrorsChanged(this, new DataErrorsChangedEventArgs("Items"));
                }
            }

            #region === INotifyDataErrorInfo 멤버 ===

            /// <summary>
            /// Yields the single message for any property name while an error is set; otherwise it
            /// yields an empty sequence.
            /// </summary>
            public IEnumerable GetErrors(string propertyName)
            {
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

            #region === 뷰모델 ===

            private bool AreItemsSame(Item[] array)
            {
                // The lists count as the same when the supplied predicate holds for the paired
                // elements.
                return items.Equals(array,
                     (item1, item2) =>
                     item1.Value == item2.Value
                     && item1.DisplayString == item2.DisplayString
                     && item1.Enabled == item2.Enabled);
            }

            #endregion

            #region === INotifyPropertyChanged 멤버 ===

            public event PropertyChangedEventHandler PropertyChanged = delegate { };
            public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

            private void NotifyPropertyChanged(string propertyName)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }

            #endregion
        }
    }
}
