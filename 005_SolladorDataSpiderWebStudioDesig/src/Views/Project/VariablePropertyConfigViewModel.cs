using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Util;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
	/// <summary>
	/// Viewmodel of VariablePropertyConfigPanel.
	/// </summary>
	public class VariablePropertyConfigViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Each panel instance owns its own validation service, so errors from one dialog never
		/// show in another.
		/// </summary>
		private readonly ValidationService validationService = new ValidationService();

		/// <summary>
		/// Raised when property changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		/// <summary>
		/// Raised when error occured.
		/// </summary>
		public event EventHandler ValidationErrorOccured = delegate { };

		/// <summary>
		/// Raised when can appy changed.
		/// </summary>
		public event EventHandler<EventArgs<bool>> CanApplyChanged = delegate { };

		private readonly VariableModel model;
		private readonly ConfigElementField[] defaultFields;
		private readonly ConfigElementField[] commentFields;

		/// <summary>
		/// Kept unchanged so that, when editing, re-entering the starting name is not reported as a
		/// duplicate.
		/// </summary>
		private readonly string orginalName;
		private readonly bool newVariable;
		/// <summary>
		/// Taken once at construction, so variables added to the script afterwards are not checked
		/// for duplicates.
		/// </summary>
		private readonly string[] otherNames;

		private string name;

		/// <summary>
		/// Initializes an instance of the VariablePropertyConfigViewModel class.
		/// </summary>
		/// <param name="model">Variable Model</param>
		/// <param name="newVariable">Whether the variable is a new one</param>
		public VariablePropertyConfigViewModel(VariableModel model, bool newVariable)
			: this(model, model.Name, newVariable)
		{
		}

		/// <summary>
		/// Initilizes an instance of the VariablePropertyConfigViewModel class.
		/// </summary>
		/// <param name="model">Variable Model</param>
		/// <param name="name">Name of the model</param>
		/// <param name="newVariable">Whether the variable is a new one</param>
		public VariablePropertyConfigViewModel(VariableModel model, string name, bool newVariable)
		{
			// Must be assigned before the field builders below run, because they read this.model.
			this.model = model;

			this.name = name;
			this.orginalName = name;

			this.newVariable = newVariable;
			// Snapshot of the script's names at this moment.
			this.otherNames = model.Script.GetVariableNames();

			this.defaultFields = CreateDefaultFields();
			this.commentFields = CreateCommentFields();
		}

		/// <summary>
		/// Gets the validation service.
		/// </summary>
		public ValidationService ValidationService
		{
			get
			{
				return this.validationService;
			}
		}

		/// <summary>
		/// Gets the header of the panel. This binds to TextBlock in the panel.	 
		/// </summary>
		public string Header
		{
			get
			{
				return this.newVariable ? ProjectStrings.VariablePropertyCreateHeader : ProjectStrings.VariablePropertyEditHeader;
			}
		}

		/// <summary>
		/// Gets the title of the panel. This binds to TextBlock in the panel.	 
		/// </summary>
		public string Title
		{
			get
			{
				return ProjectStrings.VariablePropertyTitle;
			}
		}

		/// <summary>
		/// Gets the description of the panel. This binds to TextBlock in the panel.	 
		/// </summary>
		public string Description
		{
			get
			{
				return ProjectStrings.VariablePropertyDescription;
			}
		}

		/// <summary>
		/// Gets the image uri of the panel. This binds to image in the panel.	 
		/// </summary>
		public string ImageUri
		{
			get
			{
				return "/WebStudio.Studio;component/Images/Variable_large.png";
			}
		}

		/// <summary>
		/// Gets and sets the Name of the newly created variable. This binds to name textbox in the panel.
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}

			set
			{
				// Throws on an invalid value before anything is stored, so the held name stays the
				// last valid one and no change notification is raised.
				ValidateNewName(value);
				if (this.name != value)
				{
					this.name = value;
					this.PropertyChanged(this, new PropertyChangedEventArgs("Name"));
				}
			}
		}

		/// <summary>
		/// Gets DefaultFields of the created variable.
		/// </summary>
		public ConfigElementField[] DefaultFields
		{
			get
			{
				return this.defaultFields;
			}
		}

		/// <summary>
		/// Gets CommentFields of the created variable.
		/// </summary>
		public ConfigElementField[] CommentFields
		{
			get
			{
				return this.commentFields;
			}
		}

		/// <summary>
		/// Occurs when text changed.
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">EventArgs</param>
		public void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			// Each keystroke re-runs validation and re-raises CanApplyChanged, keeping the apply
			// button in step with the text.
			this.Validate();
		}

		private ConfigElementField[] CreateDefaultFields()
		{
			List<ConfigElementField> result = new List<ConfigElementField>();
			List<Item> itemList = new List<Item>();
			// None (a new variable has no type yet) offers all seven types including Xml; Xml offers only Xml; every other type
			// offers the six non-Xml types.
			if (model.ValueType == IoType.None)
			{
				itemList.AddRange(new Item[] {
						new Item { Value = IoTypeHelper.String, DisplayString = IoTypeHelper.ToDisplayString(IoType.String) },
						new Item { Value = IoTypeHelper.Integer, DisplayString = IoTypeHelper.ToDisplayString(IoType.Integer) },
						new Item { Value = IoTypeHelper.Decimal, DisplayString = IoTypeHelper.ToDisplayString(IoType.Decimal) },
						new Item { Value = IoTypeHelper.Date, DisplayString = IoTypeHelper.ToDisplayString(IoType.Date) },
						new Item { Value = IoTypeHelper.Boolean, DisplayString = IoTypeHelper.ToDisplayString(IoType.Boolean) },
						new Item { Value = IoTypeHelper.Bytes, DisplayString = IoTypeHelper.ToDisplayString(IoType.Bytes) },
						new Item { Value = IoTypeHelper.Xml, DisplayString = IoTypeHelper.ToDisplayString(IoType.Xml) }
					});
			}
			else if (model.ValueType == IoType.Xml)
			{
				itemList.Add(new Item { Value = IoTypeHelper.Xml, DisplayString = IoTypeHelper.ToDisplayString(IoType.Xml) });
			}
			else
			{
				itemList.AddRange(new Item[] {
					new Item { Value = IoTypeHelper.String, DisplayString = IoTypeHelper.ToDisplayString(IoType.String) },
					new Item { Value = IoTypeHelper.Integer, DisplayString = IoTypeHelper.ToDisplayString(IoType.Integer) },
					new Item { Value = IoTypeHelper.Decimal, DisplayString = IoTypeHelper.ToDisplayString(IoType.Decimal) },
					new Item { Value = IoTypeHelper.Date, DisplayString = IoTypeHelper.ToDisplayString(IoType.Date) },
					new Item { Value = IoTypeHelper.Boolean, DisplayString = IoTypeHelper.ToDisplayString(IoType.Boolean) },
					new Item { Value = IoTypeHelper.Bytes, DisplayString = IoTypeHelper.ToDisplayString(IoType.Bytes) }
				});
			}


			FieldConstraint typeConstraint = FieldConstraintUtil.CreateCombobox("valueType", "default",
				ProjectStrings.VariablePropertyTypeLabel, itemList.ToArray());

			// An Xml variable cannot change type, so its single-entry combobox is disabled.
			if (model.ValueType == IoType.Xml)
			{
				typeConstraint["enabled"] = false;
			}

			// The combobox starts on the model's current type string.
			SimpleProperty valueType = new SimpleProperty("valueType", model.ValueTypeString);
			result.Add(new ConfigElementField(typeConstraint, valueType));

			FieldConstraint initialValueConstraint = FieldConstraintUtil.CreateFillin("initialValue", "default",
				ProjectStrings.VariablePropertyInitialValueLabel);
			ConfigElementField initialValueField = new ConfigElementField(initialValueConstraint, new SimpleProperty("initialValue", model.InitialValue));
			// Sets the initial-value enabled state for the starting type, before the change
			// handler below exists.
			this.ConfigureInitialValue(initialValueField, model.ValueTypeString);
			result.Add(initialValueField);

			FieldConstraint inputParamConstraint = FieldConstraintUtil.CreateCheckBox("inputParam", "default",
				ProjectStrings.VariablePropertyInputParamLabel);
			result.Add(new ConfigElementField(inputParamConstraint, new SimpleProperty("inputParam", model.Fields["inputParam"].Expression)));

			FieldConstraint outputParamConstraint = FieldConstraintUtil.CreateCheckBox("outputParam", "default",
				ProjectStrings.VariablePropertyOutputParamLabel);
			result.Add(new ConfigElementField(outputParamConstraint, new SimpleProperty("outputParam", model.Fields["outputParam"].Expression)));

			// update
			valueType.PropertyValueChanged += (s, e) =>
			{
				var ioTypeProp = (SimpleProperty)e.NewValue;
				var value = ioTypeProp.Value;
				ConfigureInitialValue(initialValueField, value);
			};

			return result.ToArray();
		}

		private ConfigElementField[] CreateCommentFields()
		{
			FieldConstraint constraint = FieldConstraintUtil.CreateMultipleLineFillin("comment", "comment",
				ProjectStrings.VariablePropertyCommentLabel);

			SimpleProperty property = new SimpleProperty("comment", this.model.Comment);

			ConfigElementField field = new ConfigElementField(constraint, property);

			return new ConfigElementField[] { field };
		}

		private void ConfigureInitialValue(ConfigElementField initialValueField, string ioTypeString)
		{
			FieldConstraint fieldConstraint = initialValueField.FieldConstraint;
			// The cast assumes the "enabled" entry always holds a bool.
			bool isEnabled = (bool)fieldConstraint["enabled"];

			// Date, Bytes and Xml take no initial value here, so the field is disabled for them
			// and enabled for every other type.
			if (IoTypeHelper.Date.Equals(ioTypeString) || IoTypeHelper.Bytes.Equals(ioTypeString) || IoTypeHelper.Xml.Equals(ioTypeString))
			{
				// The constraint is reassigned only when the flag actually flips.
				if (!isEnabled)
				{
					return;
				}
				else
				{
					fieldConstraint["enabled"] = false;
					initialValueField.FieldConstraint = fieldConstraint;
					return;
				}
			}
			else
			{
				if (isEnabled)
				{
					return;
				}
				else
				{
					fieldConstraint["enabled"] = true;
					initialValueField.FieldConstraint = fieldConstraint;
					return;
				}
			}
		}

		/// <summary>
		/// Gets Properties of the created variable.
		/// </summary>
		public Property[] Properties
		{
			get
			{
				List<Property> properties = new List<Property>();
				// Order is name, then the four default fields, then the comment; each read builds
				// a new array.
				properties.Add(new SimpleProperty("name", this.Name));
				properties.AddRange(ArrayUtil.Convert(defaultFields, (@field) => @field.Property));
				properties.AddRange(ArrayUtil.Convert(commentFields, (@field) => @field.Property));

				return properties.ToArray();
			}
		}

		/// <summary>
		/// Checks whethe the properties in the panel are changed.
		/// </summary>
		/// <returns>Whether the properties changed or not.</returns>
		public bool IsValueChanged
		{
			get
			{
				var mapFields = this.model.Fields;
				// Every property name here must also be a key in model.Fields, or the check below
				// throws.
				var mapControls = ArrayUtil.Map(Properties, (prop) => prop.Name);
				foreach (string key in mapControls.Keys)
				{
					var prop = mapControls[key];

					if (mapFields.ContainsKey(key) == false)
					{
						throw new System.InvalidOperationException("Field not found in VariableModel. key=" + key);
					}

					var @field = mapFields[key];
					// Only string and boolean fields are compared; a field of any other type never
					// counts as a change.
					if (@field is Framework.DataObjects.StringField)
					{
						var stringField = (Framework.DataObjects.StringField)@field;
						// Static string.Equals treats two nulls as equal but null and an empty
						// string as different.
						if (string.Equals(stringField.TypedValue, ((SimpleProperty)prop).Value))
						{
							continue;
						}
						else
						{
							return true;
						}
					}
					else if (@field is Framework.DataObjects.BooleanField)
					{
						var boolField = (Framework.DataObjects.BooleanField)@field;
						bool valueBool;
						// A checkbox value that does not parse as a bool, such as null or empty
						// text, is reported as a change.
						if (bool.TryParse(((SimpleProperty)prop).Value, out valueBool) == false)
						{
							return true;
						}
						else
						{
							if (boolField.TypedValue != valueBool)
							{
								return true;
							}
						}
					}
				}

				return false;
			}
		}

		#region Tools

		private void Validate()
		{
			// Validate first so that CanApplyChanged and the error event both see the current
			// result.
			this.ValidationService.Validate();

			// Perform validate & Enable/disable the Next button
			this.RaiseCanApplyChanged();

			if (this.ValidationService.HasErrors)
			{
				this.ValidationErrorOccured(this, new EventArgs());
			}
		}

		private void RaiseCanApplyChanged()
		{
			// Carries true when there are no errors, for example to enable the Next button.
			this.CanApplyChanged(this, new EventArgs<bool>(!ValidationService.HasErrors));
		}

		private void ValidateNewName(string value)
		{
			// Null, empty and whitespace-only names are all rejected.
			if (string.IsNullOrWhiteSpace(value))
			{
				throw new ValidationException(ProjectStrings.VariableNameRequiredErrorMessage);
			}
			// A name containing a backslash is rejected.
			if (value.Contains("\\"))
			{
				throw new ValidationException(ProjectStrings.VariableNameInvalidErrorMessage);
			}

			//In modify path, If the name isn't changed, do not check duplication for validation pass.
			if (!this.newVariable && (this.orginalName == value))
			{
				return;
			}

			// Array.IndexOf matches strings exactly and case-sensitively, so "Var" and "var" do
			// not clash.
			if (Array.IndexOf(this.otherNames, value) != -1)
			{
				throw new ValidationException(ProjectStrings.VariableNameDuplicateErrorMessage);
			}
		}
		#endregion
	}
}
