/*
 * Keeps an editable copy of a component model's name for a configuration view, checks each new
 * value with ComponentNameValidator, and reports failures through INotifyDataErrorInfo. Setting
 * Name validates first. On failure it stores the message under "Name" and rethrows. ErrorsChanged
 * is raised whether or not validation passed. The model itself is only written when Apply copies
 * the held name back, so an edit that is never applied leaves the model unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using ComponentModel = Sollador.DataSpider.WebStudio.Designer.Models.Script.ComponentModel;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    public class CustomConfigViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        readonly ComponentModel model;
        string name;

        public CustomConfigViewModel(ComponentModel model, string label, string description)
        {
            this.model = model;
            this.name = model.Name;
            this.Label = label;
            this.Description = description;
        }

        public string Label { get; private set; }

        public string Description { get; private set; }

        public string Name
        {
            get { return this.name; }
            set
            {
                try
                {

                    // Validation runs before assignment, so an invalid value never replaces the
                    // held name or raises PropertyChanged.
                    this.ValidateName(value);
                    this.name = value;
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Name"));
                    // Name is the only property that records errors, so a successful set clears
                    // HasErrors outright.
                    this.HasErrors = false;
                    this.errorMessages.Remove("Name");
                }
                catch (System.ComponentModel.DataAnnotations.ValidationException e)
                {
                    this.HasErrors = true;
                    this.errorMessages["Name"] = new[] { e.Message };
                    // The error is recorded before rethrowing, so the caller sees the exception
                    // and GetErrors also returns the message.
                    throw;
                }
                finally
                {
                    // Raised in finally so listeners re-query errors after both success and
                    // failure.
                    this.ErrorsChanged(this, new DataErrorsChangedEventArgs("Name"));
                }
            }
        }

        /// <summary>
        /// The empty delegate lets the event be invoked without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        readonly Dictionary<string, string[]> errorMessages = new Dictionary<string, string[]>();

        #region INotifyDataErrorInfo Members

        public event System.EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

        public IEnumerable GetErrors(string propertyName)
        {
            if (this.errorMessages.ContainsKey(propertyName))
            {
                return this.errorMessages[propertyName];
            }
            else
            {
                // A property with no recorded errors yields an empty sequence, not null.
                return new string[0];
            }
        }

        public bool HasErrors { get; private set; }

        #endregion

        public void Apply()
        {
            this.model.Name = this.Name;
        }

        void ValidateName(string newName)
        {
            var result = ComponentNameValidator.Validate(this.model, newName);
            // ValidationResult.Success is null, so any non-null result counts as a failure and its
            // ErrorMessage becomes the exception text.
            if (result != System.ComponentModel.DataAnnotations.ValidationResult.Success)
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException(result.ErrorMessage);
            }
        }
    }
}
