/*
 * Models a designer component that calls another script, either a script in the same project or a
 * script behind a named service. Its settings live in the Fields dictionary and are also written
 * into a ScriptCallConfig object. Two table properties hold input rows (name, type, value) and
 * output rows (name, type), and these are turned into IO value constraints whenever properties
 * update or change. When the target is in the same project and manual IO is off, designer events
 * about the target script's variables rebuild both tables from that script's input and output
 * parameters, keeping earlier input values by variable name. After a script loads, RefreshIO
 * rebuilds the tables before the constraints, because the constraints are read from the tables.
 */
using System.Collections.Generic;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class ScriptCallComponentModel : ComponentModel
    {
        /// <summary>
        /// Keys into Fields for the call settings; the properties below cast the looked-up field to
        /// BooleanField or StringField.
        /// </summary>
        public static readonly string KeySameProject = "sameProject";
        public static readonly string KeyScriptNameInProject = "scriptNameInProject";
        public static readonly string KeyScriptNameInService = "scriptNameInService";
        public static readonly string KeyServiceName = "serviceName";
        public static readonly string KeyIOManualSetting = "manualIOConfiguration";

        /// <summary>
        /// Input rows are read by position in this class: column 0 is the name, 1 the type, 2 the
        /// value.
        /// </summary>
        public static readonly string KeyInputVariableName = "INPUT_VARIABLE_NAME";
        public static readonly string KeyInputVariableType = "INPUT_VARIABLE_TYPE";
        public static readonly string KeyInputVariableValue = "INPUT_VARIABLE_VALUE";

        public static readonly string KeyOutputVariableName = "OUTPUT_VARIABLE_NAME";
        public static readonly string KeyOutputVariableType = "OUTPUT_VARIABLE_TYPE";

        /// <summary>
        /// Names of the two TableProperty entries, used both for GetProperty lookups and for
        /// matching entries in GetSwappedProperty.
        /// </summary>
        public static readonly string PropertyInputVariables = "INPUT_VARIABLES";
        public static readonly string PropertyOutputVariables = "OUTPUT_VARIABLES";

        public ScriptCallComponentModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id)
        {
            // The setters below write through to this object, but the getters read only Fields, so
            // the config holds only values assigned through these setters since construction.
            ScriptCallConfig = new ScriptCallConfig();
        }

        public override bool RefreshIOByPropertyConfigurator
        {
            get
            {
                // Returns false; this class recomputes its constraints itself in the handlers
                // registered in Setup and in RefreshIO.
                return false;
            }
        }

        public override bool CanEditSchema
        {
            get { return true; }
            // The assigned value is dropped, so the getter keeps returning true.
            set { }
        }

        /// <summary>
        /// When true, UpdateSameProjectIOProperties and the variable-event branches leave the
        /// tables as the user set them.
        /// </summary>
        public bool IoManualSetting
        {
            get
            {
                return ((BooleanField)Fields[KeyIOManualSetting]).TypedValue;
            }
            set
            {
                ((BooleanField)Fields[KeyIOManualSetting]).TypedValue = value;
                ScriptCallConfig.IoManualSetting = value;
            }
        }

        public bool SameProject
        {
            get
            {
                return ((BooleanField)Fields[KeySameProject]).TypedValue;
            }
            set
            {
                ((BooleanField)Fields[KeySameProject]).TypedValue = value;
                ScriptCallConfig.SameProject = value;
            }
        }

        public string ScriptNameInProject
        {
            get
            {
                return ((StringField)Fields[KeyScriptNameInProject]).TypedValue;
            }
            set
            {
                // The value is set through the untyped Value, while the getter reads it back
                // through the StringField cast.
                Fields[KeyScriptNameInProject].Value = value;
                ScriptCallConfig.ScriptNameInProject = value;
            }
        }

        public string ServiceName
        {
            get
            {
                return ((StringField)Fields[KeyServiceName]).TypedValue;
            }
            set
            {
                Fields[KeyServiceName].Value = value;
                ScriptCallConfig.ServiceName = value;
            }
        }

        public string ScriptNameInService
        {
            get
            {
                return ((StringField)Fields[KeyScriptNameInService]).TypedValue;
            }
            set
            {
                Fields[KeyScriptNameInService].Value = value;
                ScriptCallConfig.ScriptNameInService = value;
            }
        }

        public ScriptCallConfig ScriptCallConfig
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a new dictionary on each read, mapping column 0 to column 2. Rows with an empty
        /// name or value are skipped. For example, rows ["a", t, "1"] and ["b", t, ""] give {a:
        /// "1"}. Two rows with the same non-empty name and value make Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, string> InputValues
        {
            get
            {
                var inputValues = new Dictionary<string, string>();
                var propInputVariables = (TableProperty)GetProperty(PropertyInputVariables);
                for (int i = 0, size = propInputVariables.RowCount; i < size; i++)
                {
                    string[] values = propInputVariables.GetRow(i);
                    if (string.IsNullOrEmpty(values[0]) || string.IsNullOrEmpty(values[2]))
                    {
                        continue;
                    }
                    inputValues.Add(values[0], values[2]);
                }
                return inputValues;
            }
        }

        public override string HelpContentId
        {
            get
            {
                return "adapter.basic.script";
            }
        }

        protected override void Setup(ScriptContent script)
        {
            base.Setup(script);
            // Both handlers keep InputValueConstraints and OutputValueConstraints in step with the
            // tables after any property edit.
            PropertiesUpdated += (s, a) =>
            {
                RefreshIOConstraintsByProperties();
            };
            PropertyChanged += (s, a) =>
            {
                RefreshIOConstraintsByProperties();
            };
        }

        /// <summary>
        /// Only the first matching event type is handled. A target-script rename follows the new
        /// name. A variable rename renames the matching input rows in place. IO-type changes,
        /// value-type changes and deletions rebuild the tables. An addition rebuilds them only for
        /// a new input or output parameter. All but the rename case require the event's script name
        /// to equal ScriptNameInProject.
        /// </summary>
        protected override void DesignerEventHook(Sollador.DataSpider.Framework.DataObjects.DataModel sender,
            DesignerEventArgs e)
        {
            base.DesignerEventHook(sender, e);

            if (e is ScriptNameChangeEventArgs)
            {
                var args = (ScriptNameChangeEventArgs)e;
                // Only a call to a same-project script follows the rename; service calls keep
                // their script name.
                if (SameProject && args.OldName == ScriptNameInProject)
                {
                    ScriptNameInProject = args.NewName;
                }
            }
            else if (e is IdentifiableNameChangeEventArgs && sender is VariableModel)
            {
                var args = (IdentifiableNameChangeEventArgs)e;
                if (SameProject && !IoManualSetting &&
                    args.Script.ScriptModel.Name == ScriptNameInProject)
                {
                    // Renaming the key keeps the row and the value the user entered, which a full
                    // rebuild would also keep, but without rereading the target script.
                    ChangeSameProjectIOKey(args.OldName, args.NewName);
                }
            }
            else if (e is VariableIOTypeChangeEventArgs)
            {
                if (SameProject && !IoManualSetting &&
                    ((VariableIOTypeChangeEventArgs)e).Script.ScriptModel.Name == ScriptNameInProject)
                {
                    UpdateSameProjectIOProperties();
                }
            }
            else if (e is VariableValueTypeChangeEventArgs)
            {
                if (SameProject && !IoManualSetting &&
                    ((VariableValueTypeChangeEventArgs)e).Script.ScriptModel.Name == ScriptNameInProject)
                {
                    UpdateSameProjectIOProperties();
                }
            }
            else if (e is VariableDeleteEventArgs &&
                ((VariableDeleteEventArgs)e).Script.ScriptModel.Name == ScriptNameInProject)
            {
                if (SameProject && !IoManualSetting)
                {
                    UpdateSameProjectIOProperties();
                }
            }
            else if (e is VariableAddEventArgs &&
                ((VariableAddEventArgs)e).Script.ScriptModel.Name == ScriptNameInProject)
            {
                VariableModel variable = ((VariableAddEventArgs)e).Variable;
                if (SameProject && !IoManualSetting)
                {
                    if (variable.InputParam || variable.OutputParam)
                    {
                        UpdateSameProjectIOProperties();
                    }
                }
            }
        }

        public override void PostProcessScriptLoading()
        {
            base.PostProcessScriptLoading();
            // Tables saved with the script may be out of date against the target script, so they
            // are rebuilt and constraints recomputed once loading finishes.
            RefreshIO();
        }

        /// <summary>
        /// A same-project call needs a script name; a service call needs both a service name and a
        /// script name, so it can report two messages. ErrorMessages is replaced on each call, and
        /// HasError is true only when at least one message was added.
        /// </summary>
        public override void CustomValidate()
        {
            base.CustomValidate();
            var errorMessages = new List<string>();

            if (SameProject)
            {
                if (string.IsNullOrEmpty(ScriptNameInProject))
                {
                    errorMessages.Add(ScriptStrings.ScriptCallComponentNotSpecifyScriptErrorMessage);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(ServiceName))
                {
                    errorMessages.Add(ScriptStrings.ScriptCallComponentNotSpecifyServiceErrorMessage);
                }
                if (string.IsNullOrEmpty(ScriptNameInService))
                {
                    errorMessages.Add(ScriptStrings.ScriptCallComponentNotSpecifyScriptErrorMessage);
                }
            }

            ErrorMessages = errorMessages.ToArray();
            HasError = errorMessages.Count > 0;
        }

        /// <summary>
        /// The order matters: constraints are computed from the tables, so the tables must be
        /// rebuilt from the target script first.
        /// </summary>
        public void RefreshIO()
        {
            if (SameProject)
            {
                UpdateSameProjectIOProperties();
            }
            RefreshIOConstraintsByProperties();
        }

        /// <summary>
        /// Input constraints start with the standard inputs. Output constraints start with an
        /// Integer "exitStatus" followed by the standard outputs. Then each table row with a
        /// non-empty name and type adds one constraint, with its type string converted by
        /// IoTypeHelper.FromTypeString. A missing table just adds no rows.
        /// </summary>
        private void RefreshIOConstraintsByProperties()
        {
            var tblInputVariables = (TableProperty)GetProperty(PropertyInputVariables);
            var tblOutputVariables = (TableProperty)GetProperty(PropertyOutputVariables);

            var inputValueConstraints = new List<IOValueConstraint>();
            var outputValueConstraints = new List<IOValueConstraint>();

            inputValueConstraints.AddRange(ComponentModelUtil.StandardInputConstraints);
            outputValueConstraints.Add(new IOValueConstraint("exitStatus", WebStudio.Models.IO.IoType.Integer));
            outputValueConstraints.AddRange(ComponentModelUtil.StandardOutputConstraints);

            if (tblInputVariables != null)
            {
                for (int i = 0, size = tblInputVariables.RowCount; i < size; i++)
                {
                    string[] row = tblInputVariables.GetRow(i);
                    string name = row[0], type = row[1];

                    if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(type))
                    {
                        continue;
                    }
                    inputValueConstraints.Add(new IOValueConstraint(name, WebStudio.Models.IO.IoTypeHelper.FromTypeString(type)));
                }
            }
            if (tblOutputVariables != null)
            {
                for (int i = 0, size = tblOutputVariables.RowCount; i < size; i++)
                {
                    string[] row = tblOutputVariables.GetRow(i);
                    string name = row[0], type = row[1];

                    if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(type))
                    {
                        continue;
                    }
                    outputValueConstraints.Add(new IOValueConstraint(name, WebStudio.Models.IO.IoTypeHelper.FromTypeString(type)));
                }
            }

            InputValueConstraints = inputValueConstraints.ToArray();
            OutputValueConstraints = outputValueConstraints.ToArray();
        }

        /// <summary>
        /// Every input row whose name equals prevKey is renamed, and the component is marked
        /// modified only if at least one row matched. Output constraints are notified of the rename
        /// whether or not an input row matched.
        /// </summary>
        private void ChangeSameProjectIOKey(string prevKey, string newKey)
        {
            var tblInputVariables = (TableProperty)GetProperty(PropertyInputVariables);
            for (int i = 0, size = tblInputVariables.RowCount; i < size; i++)
            {
                string[] row = tblInputVariables.GetRow(i);
                if (row[0] == prevKey)
                {
                    tblInputVariables.SetValue(newKey, i, 0);
                    IsModified = true;
                }
            }

            NotifyOutputValueConstraintsKeyChanged(prevKey, newKey);
        }

        /// <summary>
        /// Rebuilds both tables from the target script's parameters. It leaves them unchanged when
        /// the call is not same-project, IO is manual, or no script with that name exists. A
        /// variable that is both input and output appears in both tables.
        /// </summary>
        private void UpdateSameProjectIOProperties()
        {
            if (!SameProject)
            {
                return;
            }
            if (IoManualSetting)
            {
                return;
            }
            var targetScript = GetSameProjectTargetScript();
            if (targetScript == null)
            {
                return;
            }

            var tblInputVariables = (TableProperty)GetProperty(PropertyInputVariables);
            var tblOutputVariables = (TableProperty)GetProperty(PropertyOutputVariables);

            var inputParams = new List<VariableModel>();
            var outputParams = new List<VariableModel>();
            foreach (var variable in targetScript.Variables)
            {
                if (variable.InputParam)
                {
                    inputParams.Add(variable);
                }
                if (variable.OutputParam)
                {
                    outputParams.Add(variable);
                }
            }

            // Must be read before the assignment to tblInputVariables.Values below, because
            // InputValues reads this same table.
            var prevInputValues = InputValues;

            var values = new string[inputParams.Count][];
            for (int i = 0, size = inputParams.Count; i < size; i++)
            {
                VariableModel variable = inputParams[i];
                // A parameter with no earlier value gets an empty string. For example, earlier
                // values {x: "5"} and target inputs x and y give rows [x, type, "5"] and [y, type,
                // ""]. Values of parameters no longer in the target are dropped.
                string prevValue = "";
                if (prevInputValues.ContainsKey(variable.Name))
                {
                    prevValue = prevInputValues[variable.Name];
                }
                values[i] = new[] { variable.Name, variable.ValueTypeString, prevValue };
            }
            tblInputVariables.Values = values;

            var valuesOut = new string[outputParams.Count][];
            for (int i = 0, size = outputParams.Count; i < size; i++)
            {
                VariableModel variable = outputParams[i];
                // Output rows carry no value column, only name and type.
                valuesOut[i] = new[] { variable.Name, variable.ValueTypeString };
            }
            tblOutputVariables.Values = valuesOut;

            // swap affected properties
            Properties = GetSwappedProperty(tblInputVariables, tblOutputVariables);
        }

        /// <summary>
        /// Returns the content of the first project script whose name equals the stored script
        /// name, or null if none matches.
        /// </summary>
        private ScriptContent GetSameProjectTargetScript()
        {
            string scriptName = (string)Fields[KeyScriptNameInProject].Value;
            foreach (var model in Script.ScriptModel.Project.Scripts)
            {
                if (model.Name == scriptName)
                {
                    return model.ScriptContent;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a new array in the same order as Properties, with the entries named for the
        /// input and output tables replaced by the given objects. If Properties has no entry with
        /// one of those names, that table is not added.
        /// </summary>
        private Sollador.DataSpider.WebStudio.Models.Properties.Property[] GetSwappedProperty(
            TableProperty inputVariablesProperty, TableProperty outputVariablesProperty)
        {
            var swappedProperties = new List<Sollador.DataSpider.WebStudio.Models.Properties.Property>();
            foreach (WebStudio.Models.Properties.Property prop in Properties)
            {
                if (prop.Name == PropertyInputVariables)
                {
                    swappedProperties.Add(inputVariablesProperty);
                }
                else if (prop.Name == PropertyOutputVariables)
                {
                    swappedProperties.Add(outputVariablesProperty);
                }
                else
                {
                    swappedProperties.Add(prop);
                }
            }
            return swappedProperties.ToArray();
        }
    }
}
