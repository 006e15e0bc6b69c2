/*
 * Supplies the execution-type choices for the resource config view. ExecutionType holds a fixed
 * list of three TypeItem options plus the selected type value, and reports changes through
 * INotifyPropertyChanged. Changes to the selection are checked against the owning
 * ResourceConfigViewModel, which decides whether the type may change and whether the name and type
 * pair already exists.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalResource;
using Sollador.DataSpider.WebStudio.Views.Util;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
    public class ExecutionType : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged = delegate {};
        public ExecutionType(ResourceConfigViewModel configModel)
        {
            this.configModel = configModel;
        }
        private readonly ResourceConfigViewModel configModel;
        /// <summary>
        /// Fixed option list: Value is what gets stored in the config, and DisplayString is the
        /// localized label.
        /// </summary>
        private readonly ObservableCollection<TypeItem> types = new ObservableCollection<TypeItem>() {
            new TypeItem("default", GlobalResourceStrings.ExecutionTypeDefault),
            new TypeItem("test", GlobalResourceStrings.ExecutionTypeTest),
            new TypeItem("production", GlobalResourceStrings.ExecutionTypeProduction),
        };

        private string selectedValue = string.Empty;

        /// <summary>
        /// Sets the value without validation or a duplicate check; DoInit uses it to load the
        /// config's current type.
        /// </summary>
        public void Init(string initialValue)
        {
            selectedValue = initialValue;
            NotifyPropertyChanged("SelectedValue");
        }

        [CustomValidation(typeof(FileNameValidator), "ValidateFileName")]
        [Required(ErrorMessageResourceType = typeof(GlobalResourceStrings), ErrorMessageResourceName = "ExecutionTypeRequiredErrorMessage")]
        public string SelectedValue
        {
            get { return selectedValue; }
            // When the type is editable, a failed check throws before the assignment and keeps the
            // previous value. The duplicate check pairs the current name with the new type.
            set
            {
                if(configModel.IsExecutionTypeEditable)
                {
                    ValidationUtil.ValidateProperty(this, value, "SelectedValue");
                    configModel.CheckDuplication(configModel.Name, value);
                }
                selectedValue = value;
                NotifyPropertyChanged("SelectedValue");
            }
        }

        public ObservableCollection<TypeItem> Items
        {
            get { return types; }
        }

        /// <summary>
        /// Accepts every item for any typed text, so an AutoCompleteBox using it always shows the
        /// full list.
        /// </summary>
        public static AutoCompleteFilterPredicate<object> FilterPredicate
        {
            get { return (text, value) => true; }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class TypeItem
    {
        private readonly string value;
        private readonly string displayString;

        public TypeItem(string value, string displayString)
        {
            this.value = value;
            this.displayString = displayString;
        }

        public string Value
        {
            get { return value; }
        }

        public string DisplayString
        {
            get { return displayString; }
        }

        /// <summary>
        /// Returns the label, so controls that have no item template display it.
        /// </summary>
        public override string ToString()
        {
            return displayString;
        }
    }
}
