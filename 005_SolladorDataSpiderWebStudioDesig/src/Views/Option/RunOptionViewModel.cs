/*
 * Binds the run options of a shared DesignerConfigModel. Simple flags and the log level write
 * straight through to the model. The execution type goes through a FillinMultiViewModel combo
 * whose text is translated to and from stored type values. The constructor seeds the combo from
 * the model; after that, changes to the combo's Text are mapped back by
 * OnExecutionTypeViewModelPropertyChanged and written with SetExecutionType.
 * IsExecutionTypeChecked both stores the flag and enables or disables the combo, and each setter
 * raises PropertyChanged with its property name.
 */
using Sollador.DataSpider.WebStudio.Models.Config;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using System.Collections;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Sollador.DataSpider.WebStudio.Resources.Designer.Option;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Option {
    public class RunOptionViewModel : INotifyPropertyChanged {
        private readonly DesignerConfigModel configModel;
        private FillinMultiViewModel executionTypeViewModel;

        /// <summary>
        /// Fixed pairs of stored value and localized display string, used in both directions of the
        /// mapping. The display strings are read once, when the type is initialized.
        /// </summary>
        private static readonly Item[] AvailableTypes = new[] {
            new Item() {
                    Value = "test",
                    DisplayString = DesignerOptionStrings.ExecTypeDisplayNameTest
            },
            new Item() {
                    Value = "production",
                    DisplayString = DesignerOptionStrings.ExecTypeDisplayNameProduction
            }
        };

        public RunOptionViewModel(DesignerConfigModel configModel) {
            this.configModel = configModel;

            string typeDisplayName;
            // With the option unchecked, the combo shows the Test display name whatever type is
            // stored. When it is checked, the stored type is translated, so a stored "production"
            // shows the Production display string.
            if (!configModel.IsExecutionTypeChecked) {
                typeDisplayName = DesignerOptionStrings.ExecTypeDisplayNameTest;
            } else {
                typeDisplayName = ExecutionType2DisplayString(configModel.GetExecutionType());
            }

            ExecutionTypeViewModel = new FillinMultiViewModel(new SimpleProperty(configModel.GetExecutionType(), typeDisplayName)) {
                Items = AvailableTypes,
                IsEnabled = configModel.IsExecutionTypeChecked
            };
            // The handler is attached only after the initial values are set, so any change events
            // raised while building the combo view model do not reach it.
            ExecutionTypeViewModel.PropertyChanged += OnExecutionTypeViewModelPropertyChanged;
        }

        public bool IsExecutionTypeChecked {
            get {
                return this.configModel.IsExecutionTypeChecked;
            }
            set {
                this.configModel.IsExecutionTypeChecked = value;
                // This only enables or disables the combo. The stored execution type is not
                // rewritten until the combo's Text changes.
                ExecutionTypeViewModel.IsEnabled = value;
                NofityPropertyChanged("IsExecutionTypeChecked");
            }
        }

        public FillinMultiViewModel ExecutionTypeViewModel {
            get {
                return this.executionTypeViewModel;
            }
            set {
                this.executionTypeViewModel = value;
                NofityPropertyChanged("ExecutionTypeViewModel");
            }
        }

        public bool IsTypeSwitchChecked {
            get {
                return this.configModel.IsTypeSwitchChecked;
            }
            set {
                this.configModel.IsTypeSwitchChecked = value;
                NofityPropertyChanged("IsTypeSwitchChecked");
            }
        }

        public bool IsNonDefaultTypeChecked {
            get {
                return this.configModel.IsNonDefaultTypeChecked;
            }
            set {
                this.configModel.IsNonDefaultTypeChecked = value;
                NofityPropertyChanged("IsNonDefaultTypeChecked");
            }
        }

        public bool IsXmlLogChecked {
            get {
                return this.configModel.IsXmlLogChecked;
            }
            set {
                this.configModel.IsXmlLogChecked = value;
                NofityPropertyChanged("IsXmlLogChecked");
            }
        }

        public string LogLevel {
            get {
                return this.configModel.GetLogLevelString();
            }
            set {
                this.configModel.SetLogLevelString(value);
                NofityPropertyChanged("LogLevel");
            }
        }

        public IEnumerable<object> AvailableLogLevels {
            get {
                // Yields the map's values in the order its keys are enumerated, as a new array
                // built on every read.
                return DesignerConfigModel.LogLevelMap.Keys.Select(logLevel => DesignerConfigModel.LogLevelMap[logLevel]).ToArray();
            }
        }

        /// <summary>
        /// Linear lookup by stored value. An unknown type such as "custom" comes back unchanged as
        /// its own display text.
        /// </summary>
        public static string ExecutionType2DisplayString(string type) {
            foreach (Item item in AvailableTypes) {
                if (item.Value == type) {
                    return item.DisplayString;
                }
            }
            return type;
        }

        #region INotifyPropertyChanged Members

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        private void NofityPropertyChanged(string propertyName) {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        private void OnExecutionTypeViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Only Text changes are handled; changes to any other property of the combo view model
            // are ignored.
            if (e.PropertyName == "Text") {
                string newDisplayString = ((FillinMultiViewModel)sender).Text;
                string newType;
                // The text is matched against display strings and falls back to itself, so a typed
                // free value is stored as is. Empty text, or an unchecked option, stores
                // "default". For example, choosing the Test display string stores "test", and
                // typing "staging" stores "staging".
                if (IsExecutionTypeChecked && !string.IsNullOrEmpty(newDisplayString)) {
                    newType = newDisplayString;
                    foreach (Item item in AvailableTypes) {
                        if (item.DisplayString == newDisplayString) {
                            newType = item.Value;
                            break;
                        }
                    }

                } else {
                    newType = "default";
                }

                configModel.SetExecutionType(newType);
            }
        }
    }
}
