/*
 * Builds the log settings tab for a loop component: a PropertyConfigForm bound two-way to the
 * Fields of a LoopLogConfigViewModel. The view model reads the change-log-config flag, the
 * output-log flag and the log level from the loop model and wraps each in a new SimpleProperty and
 * a field constraint: two checkboxes and a five-level combobox. The output-log checkbox is enabled
 * only when change-log-config is true, and the log level only when both flags are true; both are
 * indented one level. Changes to either checkbox recompute these enabled states and raise
 * PropertyChanged for Fields so the form picks up the new constraints.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptComponent
{
    using Designer = global::Sollador.DataSpider.WebStudio.Designer;

    public static class LoopLogConfigUtil
    {
        public static TabItem CreateLogConfigTabItem(Designer.Models.Script.LoopComponentModel loopModel)
        {
            var logConfig = new TabItem
            {
                Header = ScriptStrings.LoopLogConfigHeader
            };

            var configForm = new PropertyConfigForm();
            // The "Fields" binding names no source, so it resolves against the DataContext
            // assigned just after.
            configForm.SetBinding(
                PropertyConfigForm.ConfigElementFieldsProperty,
                new Binding("Fields")
                {
                    Mode = BindingMode.TwoWay
                });
            configForm.DataContext = new LoopLogConfigViewModel(loopModel);

            logConfig.Content = configForm;

            return logConfig;
        }
    }

    public class LoopLogConfigViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Group key shared by all three field constraints.
        /// </summary>
        private static readonly string GroupKey = "logConfig";

        /// <summary>
        /// Each value is the same as its display string, and this array order is the order shown in
        /// the combobox.
        /// </summary>
        private static readonly Item[] LogLevelItems = new[]
        {
            new Item {Value = "NOTICE", DisplayString = "NOTICE"},
            new Item {Value = "INFO", DisplayString = "INFO"},
            new Item {Value = "FINFO", DisplayString = "FINFO"},
            new Item {Value = "FINEST", DisplayString = "FINEST"},
            new Item {Value = "DEBUG", DisplayString = "DEBUG"}
        };

        private readonly ConfigElementField changeLogConfigField;
        private readonly ConfigElementField outputLogField;
        private readonly ConfigElementField logLevelField;

        public LoopLogConfigViewModel(Designer.Models.Script.LoopComponentModel model)
        {
            var modelChangeLogConfig = ((SimpleProperty) model.GetProperty(
                Designer.Models.Script.LoopComponentModel.KeyChangeLogConfig)).Value;
            // bool.Parse accepts only "True" or "False" (ignoring case and surrounding whitespace)
            // and throws on anything else, including null, so the model must store the flags in
            // that form.
            bool isChangeLogConfig = bool.Parse(modelChangeLogConfig);

            var modelOutputLog = ((SimpleProperty) model.GetProperty(
                Designer.Models.Script.LoopComponentModel.KeyOutputLog)).Value;
            bool isOutputLog = bool.Parse(modelOutputLog);


            FieldConstraint changeLogConfigConstraint = FieldConstraintUtil.CreateCheckBox(
                Designer.Models.Script.LoopComponentModel.KeyChangeLogConfig,
                GroupKey,
                ScriptStrings.LoopLogConfigCheckBoxChangeLogSettings);

            // The field is backed by a new SimpleProperty built from the model's value rather than
            // by the model's own property object. The ChangeLogConfigProperty, OutputLogProperty
            // and LogLevelProperty getters expose these new properties.
            var changeLogConfigProperty = new SimpleProperty(
                Designer.Models.Script.LoopComponentModel.KeyChangeLogConfig, modelChangeLogConfig);
            changeLogConfigField = new ConfigElementField(changeLogConfigConstraint, changeLogConfigProperty);


            FieldConstraint outputLogConstraint = FieldConstraintUtil.CreateCheckBox(
                Designer.Models.Script.LoopComponentModel.KeyOutputLog,
                GroupKey,
                ScriptStrings.LoopLogConfigCheckBoxLogEnabled);
            outputLogConstraint.SetConstraintValue(
                "indentDepth", new ConstraintValue(typeof(int), 1));
            // The starting enabled state follows the change-log-config flag read above.
            outputLogConstraint.SetConstraintValue(
                "enabled", new ConstraintValue(typeof(bool), isChangeLogConfig));

            var outputLogProperty = new SimpleProperty(
                Designer.Models.Script.LoopComponentModel.KeyOutputLog, modelOutputLog);
            outputLogField = new ConfigElementField(outputLogConstraint, outputLogProperty);


            FieldConstraint logLevelConstraint = FieldConstraintUtil.CreateCombobox(
                Designer.Models.Script.LoopComponentModel.KeyLogLevel,
                GroupKey,
                string.Empty,
                LogLevelItems);
            logLevelConstraint.SetConstraintValue(
                "indentDepth", new ConstraintValue(typeof(int), 1));
            // For example, with change-log-config true and output-log false, the log level
            // combobox starts disabled.
            logLevelConstraint.SetConstraintValue(
                "enabled", new ConstraintValue(typeof(bool), isChangeLogConfig && isOutputLog));

            var logLevelProperty = new SimpleProperty(
                Designer.Models.Script.LoopComponentModel.KeyLogLevel,
                ((SimpleProperty) model.GetProperty(Designer.Models.Script.LoopComponentModel.KeyLogLevel)).Value);
            logLevelField = new ConfigElementField(logLevelConstraint, logLevelProperty);


            // Re-reads both current flag values and recomputes both dependent enabled states from
            // them.
            changeLogConfigProperty.PropertyValueChanged +=
                (s, e) =>
                {
                    bool isChangeLog = bool.Parse(changeLogConfigProperty.Value);
                    bool isOutputLogEnabled = bool.Parse(outputLogProperty.Value);

                    outputLogConstraint.SetConstraintValue(
                        "enabled", new ConstraintValue(typeof(bool), isChangeLog));
                    logLevelConstraint.SetConstraintValue(
                        "enabled", new ConstraintValue(typeof(bool), isChangeLog && isOutputLogEnabled));

                    NotifyFieldsPropertyChanged();
                };

            // Recomputes the log level's enabled state from the new output-log value and then
            // notifies.
            outputLogProperty.PropertyValueChanged +=
                (s, e) =>
                {
                    bool isOutputLogEnabled = bool.Parse(outputLogProperty.Value);

                    logLevelConstraint.SetConstraintValue(
                        "enabled", new ConstraintValue(typeof(bool), isOutputLogEnabled));

                    NotifyFieldsPropertyChanged();
                };
        }

        public ConfigElementField[] Fields
        {
            // Builds a new array on every read, always holding the same three field objects in
            // checkbox, checkbox, combobox order. Raising PropertyChanged for Fields makes the
            // binding read it again.
            get { return new[] { changeLogConfigField, outputLogField, logLevelField }; }
        }

        /// <summary>
        /// The getters cast each field's Property back to the SimpleProperty created in the
        /// constructor.
        /// </summary>
        public SimpleProperty ChangeLogConfigProperty
        {
            get { return (SimpleProperty) changeLogConfigField.Property; }
        }

        public SimpleProperty OutputLogProperty
        {
            get { return (SimpleProperty) outputLogField.Property; }
        }

        public SimpleProperty LogLevelProperty
        {
            get { return (SimpleProperty) logLevelField.Property; }
        }

        /// <summary>
        /// Starts with an empty delegate, so NotifyFieldsPropertyChanged can raise the event
        /// without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, args) => { };

        private void NotifyFieldsPropertyChanged()
        {
            PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Fields"));
        }
    }
}
