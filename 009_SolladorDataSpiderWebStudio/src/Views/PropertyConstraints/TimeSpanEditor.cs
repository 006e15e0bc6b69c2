/*
 * Edits a duration stored as one table row of four strings (hours, minutes, seconds and
 * milliseconds) through four text boxes bound to a view model. TimeSpanEditor builds the
 * TimeSpanField with a TimeSpanViewModel as its data context; SetConstraint then fills in the
 * labels and hands per-column errors to that view model. The view model reads and writes the
 * property's Values row directly and raises change notifications so the bindings refresh their
 * values and errors. PropertyNameExtension turns the four PropertyName members into the binding
 * names used in those notifications.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using System.Collections;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
	public class TimeSpanEditor : FieldConstraintEditor
	{
		private IVariableInputAssistant variableInputAssistant;

		public TimeSpanEditor(Property property, EditorContext context)
			: base(property, context)
		{
		}

		public TableProperty TableProperty
		{
			get
			{
				// The property must be a TableProperty; any other kind makes this cast throw.
				return (TableProperty)Property;
			}
		}

		public TimeSpanField TimeSpanField
		{
			get
			{
				return (TimeSpanField)Control;
			}
		}

		private TimeSpanViewModel ViewModel { get; set; }

		protected override Control CreateControl()
		{
			// ViewModel is assigned only here, so SetConstraint relies on the control having been
			// created first.
			ViewModel = new TimeSpanViewModel(TableProperty);

			TimeSpanField field = new TimeSpanField()
			{
				DataContext = ViewModel
			};

			field.HoursValue.TextChanged += TextBoxInputHelper.NewHandler();
			field.MinutesValue.TextChanged += TextBoxInputHelper.NewHandler();
			field.SecondsValue.TextChanged += TextBoxInputHelper.NewHandler();
			field.MillisValue.TextChanged += TextBoxInputHelper.NewHandler();

			// The variable assistant is attached to all four boxes unless the property is named
			// "name".
			if (EditorContext.HasVariableInputAssistant() && this.Property.Name != "name")
			{
				// 변수 입력 도우미
				variableInputAssistant = EditorContext.CreateVariableInputAssistant();
				variableInputAssistant.VariableSelected += VariableInputAssistantUtil.TextBoxHandler;
				variableInputAssistant.AttachTo(field.HoursValue);
				variableInputAssistant.AttachTo(field.MinutesValue);
				variableInputAssistant.AttachTo(field.SecondsValue);
				variableInputAssistant.AttachTo(field.MillisValue);
			}

			return field;
		}

		public override void SetConstraint(FieldConstraint constraint)
		{
			base.SetConstraint(constraint);

			// A new dictionary is built on each call, so the setter can report fields from an
			// earlier constraint whose errors are now gone; the same key arriving twice with
			// errors would make Add throw.
			Dictionary<PropertyName, string> errors = new Dictionary<PropertyName, string>();

			foreach (FieldConstraint column in (FieldConstraint[])constraint["columns"])
			{
				switch (column.Key)
				{
					case "hour":
						// Unknown column keys are ignored, a label that is not a string becomes
						// null, and only the first error message of each column is kept.
						TimeSpanField.HoursLabel.Text = column["label"] as string;
						if( column.HasColumnErrors )
						{
							errors.Add(PropertyName.HoursValue, column.ColumnErrorMessages[0]);
						}
						break;
					case "minutes":
						TimeSpanField.MinutesLabel.Text = column["label"] as string;
						if( column.HasColumnErrors )
						{
							errors.Add( PropertyName.MinutesValue, column.ColumnErrorMessages[0] );
						}
						break;
					case "second":
						TimeSpanField.SecondsLabel.Text = column["label"] as string;
						if( column.HasColumnErrors )
						{
							errors.Add( PropertyName.SecondsValue, column.ColumnErrorMessages[0] );
						}
						break;
					case "millisecond":
						TimeSpanField.MillisLabel.Text = column["label"] as string;
						if (column.HasColumnErrors)
						{
							errors.Add(PropertyName.MillisValue, column.ColumnErrorMessages[0]);
						}
						break;
				}
				// The same dictionary is assigned on every pass, so after the first pass the
				// setter skips its removal check and re-notifies the keys collected so far.
				ViewModel.ErrorMessages = errors;
			}
		}
	}

	public class TimeSpanViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
	{
		private readonly TableProperty property;

		private IDictionary errorMessages;
		/// <summary>
		/// Both events start with an empty handler so they can be raised without a null check.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = (o, e) => { };
		public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = (o, e) => { };

		public TimeSpanViewModel(TableProperty property)
		{
			this.property = property;

			// Changes made to the property elsewhere are pushed into all four fields.
			this.property.PropertyValueChanged += (s, e) =>
			{
				SetValues(this.property.Values);
			};

		}

		public string HoursValue
		{
			get { return this.GetValue(PropertyName.HoursValue); }
			set { this.SetValue(PropertyName.HoursValue, value); }
		}

		public string MinutesValue
		{
			get { return this.GetValue(PropertyName.MinutesValue); }
			set { this.SetValue(PropertyName.MinutesValue, value); }
		}

		public string SecondsValue
		{
			get { return this.GetValue(PropertyName.SecondsValue); }
			set { this.SetValue(PropertyName.SecondsValue, value); }
		}

		public string MillisValue
		{
			get { return this.GetValue(PropertyName.MillisValue); }
			set { this.SetValue(PropertyName.MillisValue, value); }
		}

		/*
		 * INotifyDataErrorInfo.GetErrors(string)
		 */
		public IEnumerable GetErrors(string propertyName)
		{
			// The binding name is parsed case-insensitively into a PropertyName, and at most one
			// message is yielded for it.
			if( this.HasErrors )
			{
				PropertyName key = (PropertyName)Enum.Parse(typeof(PropertyName), propertyName, true);
				if( this.ErrorMessages.Contains(key) )
				{
					yield return this.ErrorMessages[key];
				}
			}
		}

		/*
		 * INotifyDataErrorInfo.HasErrors
		 */
		public bool HasErrors
		{
			get
			{
				if( this.ErrorMessages == null || this.ErrorMessages.Count == 0 )
				{
					return false;
				}
				return true;
			}
		}

		public IDictionary ErrorMessages
		{
			get
			{
				return this.errorMessages;
			}
			// Keys present in the new dictionary are notified, as are fields that had errors before
			// but have none now.
			set
			{
				// For example, if the old dictionary held HoursValue and MinutesValue and the new
				// one holds only MinutesValue, both are notified: HoursValue so its error clears,
				// and MinutesValue because it is still present.
				IDictionary previous = this.errorMessages;
				this.errorMessages = value;
				if( previous != null && previous != value )
				{
					foreach( PropertyName key in previous.Keys )
					{
						if( value == null || value.Contains(key) == false )
						{
							NotifyErrorsChanged(key.ToPropertyString());
						}
					}
				}
				if( this.errorMessages != null && this.errorMessages.Count > 0 )
				{
					foreach( PropertyName key in this.errorMessages.Keys )
					{
						NotifyErrorsChanged(key.ToPropertyString());
					}
				}
			}
		}

		private void SetValues(string[][] values)
		{
			// Fixed positions 0 to 3 here must match the integer values of the PropertyName
			// members that GetValue and SetValue use as indexes.
			HoursValue = values[0][0];
			MinutesValue = values[0][1];
			SecondsValue = values[0][2];
			MillisValue = values[0][3];
		}

		private void SetValue(PropertyName propertyName, string value)
		{
			string[][] values = this.property.Values;
			// Writing back only on a real change means that SetValues, which re-sets every field,
			// writes nothing to the property for fields that already match.
			if( values[0][(int)propertyName].Equals(value) == false)
			{
				values[0][(int)propertyName] = value;
				this.property.Values = values;
			}

			// Both notifications fire even when nothing changed, so the bindings re-read the value
			// and its errors.
			NotifyErrorsChanged(propertyName.ToPropertyString());
			NotifyPropertyChanged(propertyName.ToPropertyString());
		}

		private string GetValue(PropertyName propertyName)
		{
			string value = this.property.Values[0][(int)propertyName];

			int num = 0;
			// A numeric value is normalised, so "007" is shown as "7"; anything that does not
			// parse as a number is returned unchanged.
			if (int.TryParse(value, out num))
			{
				return num.ToString();
			}

			return value;
		}

		private void NotifyErrorsChanged(string propertyName)
		{
			ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
		}

		private void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	}

	public class TimeSpanEditorFactory : FieldConstraintEditorFactory
	{
		public override FieldConstraintEditor CreateEditor( ConfigElementField field, EditorContext context )
		{
			return new TimeSpanEditor(field.Property, context);
		}

		public override TColumn CreateColumn<TColumn>( FieldConstraint column, EditorContext context )
		{
			// Durations cannot be shown as table columns.
			throw new NotSupportedException();
		}

		public override FieldConstraintEditor CreateCellEditor( ConfigElementField field, EditorContext context )
		{
			return new TimeSpanEditor(field.Property, context);
		}
	}

	public static class PropertyNameExtension
	{
		public static string ToPropertyString(this PropertyName propertyName)
		{
			switch (propertyName)
			{
				case PropertyName.HoursValue: return "HoursValue";
				case PropertyName.MinutesValue: return "MinutesValue";
				case PropertyName.SecondsValue: return "SecondsValue";
				case PropertyName.MillisValue: return "MillisValue";
			}
			// Any member other than the four duration fields has no binding name and throws.
			throw new ArgumentException(propertyName.ToString());
		}
	}

}
