/*
 * Backs the single-line Fillin view. Text is read straight from the property, and each new text is
 * written to the property at once, with no delay. Errors are exposed through INotifyDataErrorInfo
 * under Text, in the same way as in FillinMultiViewModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints {

    public class FillinViewModel :
        INotifyPropertyChanged, INotifyDataErrorInfo {

        private readonly SimpleProperty property;
        private string errorMessage;


        public FillinViewModel(SimpleProperty property) {
            this.property = property;
            // Outside changes to the property go through the Text setter, so the view is notified
            // of them.
            this.property.PropertyValueChanged += delegate(object s, Sollador.DataSpider.WebStudio.Models.Properties.PropertyChangedEventArgs e) {
                this.Text = ((SimpleProperty)e.NewValue).Value;
            };
        }

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public string Text {
            get {
                return property.Value;
            }
            set {
                // Text that PropertyConstraintUtil.MatchesIgnoreReturnCode treats as matching the
                // last text written is dropped. A value written here therefore is not written and
                // announced a second time if it comes back through PropertyValueChanged.
                if (PropertyConstraintUtil.MatchesIgnoreReturnCode(previousValue, value)) {
                    return;
                }

                this.previousValue = value;
                this.property.Value = value;
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Text"));
            }
        }

        private string previousValue;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

        public string ErrorMessage {
            get {
                return this.errorMessage;
            }
            set {
                this.errorMessage = value;
                this.ErrorsChanged(this, new DataErrorsChangedEventArgs("Text"));
            }
        }

        public IEnumerable GetErrors(string propertyName) {
            if (this.HasErrors) {
                yield return this.ErrorMessage;
            }
        }

        public bool HasErrors {
            get {
                return this.errorMessage != null;
            }
        }
    }
}
