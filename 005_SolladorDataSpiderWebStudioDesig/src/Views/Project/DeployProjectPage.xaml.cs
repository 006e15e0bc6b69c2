/*
 * Validates a service name typed on the deploy page and reports the result to WPF binding through
 * both change-notification interfaces. Setting Name runs validation, which stores one error
 * message or null, and storing that message raises ErrorsChanged for "Name". Only after that does
 * PropertyChanged fire for Name and IsNameValid. HasErrors, IsNameValid and GetErrors all depend
 * on whether that one message is null, so the message field is the only validation state.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    public class DeployProjectPage_ServiceNameViewModel : INotifyPropertyChanged , INotifyDataErrorInfo
    {
        private string name;
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };
        #region properties
        public string Name { get { return name; }
            set {
                name = value;
                ValidateNewName( value);
                NotifyPropertyChanged("Name");
                NotifyPropertyChanged("IsNameValid");
                } }
        public bool IsNameValid { get { return !HasErrors; } }
        private void ValidateNewName(string value)
        {
            // Null, empty or whitespace-only input counts as missing and skips the file-name check
            // entirely.
            if (String.IsNullOrWhiteSpace(value))
            {
                ServiceNameErrorMessage = ProjectStrings.ServiceNameRequiredErrorMessage;
                return;
            }
            // ValidationResult.Success is null, so any result object returned here is a failure
            // and carries its own message.
            var validationResult = FileNameValidator.ValidateFileName(value);
            if (validationResult != System.ComponentModel.DataAnnotations.ValidationResult.Success)
            {
                ServiceNameErrorMessage = validationResult.ErrorMessage;
                return;
            }
            ServiceNameErrorMessage = null;
        }
        private string serviceNameErrorMessage;
        public string ServiceNameErrorMessage
        {
            get { return serviceNameErrorMessage; }
            set
            {
                serviceNameErrorMessage = value;
                // Raised on every assignment, even when the message is unchanged, and always for
                // "Name", because that is the only property this error describes.
                ErrorsChanged(this, new DataErrorsChangedEventArgs("Name"));
            }
        }
        private void NotifyPropertyChanged(String propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion properties
        #region INotifyDataErrorInfo Members
        public System.Collections.IEnumerable GetErrors(string propertyName)
        {
            // Yields at most one message, and only for "Name"; any other property name gets an
            // empty sequence.
            if (propertyName=="Name" && this.HasErrors) { yield return ServiceNameErrorMessage; }
        }

        public bool HasErrors
        {
            get { return serviceNameErrorMessage != null; }
        }

        #endregion
    }
}
