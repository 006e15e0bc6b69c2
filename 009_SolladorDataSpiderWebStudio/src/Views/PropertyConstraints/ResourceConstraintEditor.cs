/*
 * Edits a string property by picking from the resource names the constraint supplies.
 * SetConstraint fills a ResourceComboBox from the constraint's resources array. It then selects
 * the entry equal to the current value, or else shows a non-empty unmatched value as the combo
 * box's default text. Choosing an item writes its Value back to the SimpleProperty. The factory
 * uses the same editor for forms and cells and does not support columns.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
	public class ResourceConstraintEditor : FieldConstraintEditor
	{
		public ResourceConstraintEditor(Property property, EditorContext context)
			: base(property, context)
		{
		}

		public ResourceComboBox ComboBox
		{
			get
			{
				return Control as ResourceComboBox;
			}
		}

		public SimpleProperty SimpleProperty
		{
			get
			{
				return (SimpleProperty)Property;
			}
		}


		protected override Control CreateControl()
		{
			var control = new ResourceComboBox();
			control.SelectionChanged += delegate(object sender, SelectionChangedEventArgs args)
			{
				// A cleared selection leaves the property value unchanged.
				if (ComboBox.SelectedItem != null)
				{
					if (!ComboBox.SelectedItem.Equals(SimpleProperty.Value))
					{
						SimpleProperty.Value = ((ResourceItemViewModel)ComboBox.SelectedItem).Value;
					}
				}
			};
			return control;
		}

		public override void SetConstraint(WebStudio.Models.PropertyConstraints.FieldConstraint constraint)
		{
			base.SetConstraint(constraint);

			var items = new ObservableCollection<ResourceItemViewModel>();
			// The cast throws if the entry is not a string array, and a null array makes the
			// foreach throw.
			var resources = (string[])constraint["resources"];
			foreach (var item in resources)
			{
				items.Add(new ResourceItemViewModel(item));
			}
			ComboBox.ItemsSource = new ReadOnlyCollection<ResourceItemViewModel>(items);


		    if (SimpleProperty != null && SimpleProperty.Value != null)
		    {
		        bool found = false;
                // Items were added in the same order as resources, so the index matches the combo
                // box. For example, value "b" with resources a, b, c selects index 1.
                for (var i = 0; i < resources.Length; i++)
                {
                    if (SimpleProperty.Value.Equals(resources[i]))
                    {
                        ComboBox.SelectedIndex = i;
                        found = true;
                        break;
                    }
                }

                // An unmatched value is not added as an item; it is only shown as default text. An
                // empty value leaves neither a selection nor any text.
                if (found == false && string.IsNullOrEmpty(SimpleProperty.Value) == false)
                {
                    ComboBox.DefaultText = SimpleProperty.Value;
                }
		    }
		}
	}

	public class ResourceItemViewModel
	{
		readonly string value;

		public ResourceItemViewModel(string value)
		{
			this.value = value;
		}

		public string Value
		{
			get
			{
				return value;
			}
		}
	}

	public class ResourceConstraintEditorFactory : FieldConstraintEditorFactory
	{
		public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
		{
			return new ResourceConstraintEditor(field.Property, context);
		}

		public override TColumn CreateColumn<TColumn>(WebStudio.Models.PropertyConstraints.FieldConstraint column, EditorContext context)
		{
			throw new System.NotSupportedException();
		}

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return new ResourceConstraintEditor(field.Property, context);
        }
	}
}
