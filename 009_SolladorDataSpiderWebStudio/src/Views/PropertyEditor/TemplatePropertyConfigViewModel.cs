/*
 * Base view model for property configuration dialogs: subclasses supply the texts, the properties
 * and the apply step, while this class holds the editable name, the element groups and
 * per-property validation with error reporting. Validators are kept per property name in the order
 * they were added. Setting Name clears its old error and runs them; on the first failure it
 * records the message, raises ErrorsChanged and throws ValidationException, so the new value is
 * not stored. Each property keeps one message, and HasErrors follows whether any remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.PropertyConfig;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
    public abstract class TemplatePropertyConfigViewModel: IPropertyConfigViewModel
    {
			public static readonly string PropertyNameName = "Name"; 

    		private readonly ObservableCollection<ConfigElementGroup> groups = new ObservableCollection<ConfigElementGroup>();
    		private readonly Dictionary<string, string[]> errorMessages = new Dictionary<string, string[]>();
			private bool hasError;
    		private readonly Dictionary<string, List<Func<string, ValidationResult>>> validators = new Dictionary<string, List<Func<string, ValidationResult>>>();
			private SimpleProperty name = new SimpleProperty("name", "");

			public abstract string DisplayName { get; }
        public abstract string Description { get; }
        public abstract string Header { get; }

			protected SimpleProperty NameProperty { 
				get {
					return name;
				}
			}

			public string Name {
				get {
					return name.Value;
				}
				set {
					// Clearing first means a value that passes leaves no stale error; if
					// validation throws, the assignment and the change notification are skipped.
					ResetPropertyError(PropertyNameName);
					ExecuteValidation(PropertyNameName, value);
					name.Value = value;
					NotifyPropertyChanged(PropertyNameName);
				}
			}

			public EditorContext EditorContext { get; set; }

        public ObservableCollection<ConfigElementGroup> Groups
        {
            get {
                return groups;
            }
        }

        public virtual bool IsLocked
        {
            get { return false; }
        }

				public abstract Property[] GetProperties();
				public abstract void Apply(Action callback = null);

        public void Dispose()
        {
        }

        /// <summary>
        /// Starts with an empty delegate so NotifyPropertyChanged works with no subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate{};

        public void NotifyGroupsUpdated()
        {
            NotifyPropertyChanged("Groups");
        }

				protected void NotifyPropertyChanged(string propertyName) {
					PropertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
				}


				#region INotifyDataErrorInfo

				public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

				protected void NotifyPropertyError(string propertyName, string errorMessage) {
					// A property keeps only its latest message; a second error replaces the first
					// instead of adding to it.
					hasError = true;
					if(errorMessages.ContainsKey(propertyName)) {
						errorMessages[propertyName] = new string[] { errorMessage };
					} else {
						errorMessages.Add(propertyName, new string[] { errorMessage } );
					}
					ErrorsChanged.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
				}

				protected void ResetPropertyError(string propertyName) {
					errorMessages.Remove(propertyName);
					// Recomputed from the remaining entries so clearing one property does not hide
					// errors still recorded for others; ErrorsChanged fires even when nothing was
					// removed.
					hasError = errorMessages.Count > 0;
					ErrorsChanged.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
				}

				public IEnumerable GetErrors(string propertyName) {
					if(errorMessages.ContainsKey(propertyName)) {
						return errorMessages[propertyName];
					}
					// An empty array, not null, for properties with no recorded error.
					return new string[0];
				}

				public bool HasErrors {
					get {
						return hasError;
					}
					// Overrides the flag without touching the recorded messages; the next
					// ResetPropertyError recomputes it from them.
					set {
						hasError = value;
					}
				}

				#endregion

				#region Validation

				public void AddNameValidator(Func<string, ValidationResult> validator) {
					AddValidator(PropertyNameName, validator);
				}

				public Func<string, ValidationResult>[] GetNameValidators() {
					return GetValidators("Name");
				}


				public void AddValidator(string propertyName, Func<string, ValidationResult> validator) {
					if(!validators.ContainsKey(propertyName)) {
						validators.Add(propertyName, new List<Func<string, ValidationResult>>());
					}
					var list = validators[propertyName];
					list.Add(validator);
				}

				public Func<string, ValidationResult>[] GetValidators(string propertyName) {
					if(!validators.ContainsKey(propertyName)) {
						return new Func<string, ValidationResult>[0];
					}
					var list = validators[propertyName];
					// ToArray returns a copy, so callers cannot change the registered list.
					return list.ToArray();
				}

				public void ExecuteValidation(string propertyName, string value) {
					var validationResult = GetValidationResult(propertyName, value);
					// ValidationResult.Success is null, so any returned result object counts as a
					// failure here.
					if(validationResult != ValidationResult.Success) {
						NotifyPropertyError(propertyName, validationResult.ErrorMessage);
						throw new ValidationException(validationResult.ErrorMessage);
					}
				}

				public ValidationResult GetValidationResult(string propertyName, string value) {
					if(!validators.ContainsKey(propertyName)) {
						return ValidationResult.Success;
					}
					var list = validators[propertyName];
					// Stops at the first failure: with validators A then B both failing, only A's
					// message is returned and B is not run.
					foreach (var validator in list) {
						var validationResult = validator(value);
						if(validationResult != ValidationResult.Success) {
							return validationResult;
						}
					}
					return ValidationResult.Success;
				} 
				#endregion
    }
}
