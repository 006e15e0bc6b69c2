/*
 * Holds and edits a script-call component's settings: which script it calls, either in the same
 * project or in a deployed service, and the input and output variable rows passed to and from that
 * script. Values are copied from the component model into a ScriptCallConfig. The property setters
 * write to that config, rebuild the variable rows through RefreshIo, re-run validation and tell
 * the open-script command to re-query whether it can run. Service names, a service's scripts and a
 * deployed script's variables arrive through callbacks from IServiceService. ConfigureModel writes
 * the settings and rows back into the model's fields, and CreateDataFlow rebuilds the component's
 * incoming data flows from its Xml-typed input rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptCall
{
    /// <summary>
    /// Implements INotifyDataErrorInfo so bindings can show the messages kept in errorMessages for
    /// each property.
    /// </summary>
    public class ScriptCallConfigViewModel : DesignerBaseViewModel, INotifyDataErrorInfo
    {
        /// <summary>
        /// These names serve as keys in errorMessages, as ErrorsChanged arguments and in
        /// NotifyPropertyChanged, so each must match its property name exactly.
        /// </summary>
        private static readonly string ScriptNameInProjectProperty = "ScriptNameInProject";
        private static readonly string ServiceNameProperty = "ServiceName";
        private static readonly string ScriptNameInServiceProperty = "ScriptNameInService";

        private readonly IServiceService serviceService;
        private readonly ScriptCallComponentModel model;
        private string comment;
        /// <summary>
        /// True only while ConfigureViewModel copies the saved values, so the setters do not
        /// rebuild rows from a half-loaded config.
        /// </summary>
        private bool ignoreRefreshIo;
        private OpenScriptCommand openScriptCommand;
        /// <summary>
        /// The constructor hands this same instance to openScriptCommand.
        /// </summary>
        private ScriptCallConfig callConfig;

        /// <summary>
        /// Holds at most one message per property key; HasErrors is true whenever it holds any
        /// entry.
        /// </summary>
        private readonly Dictionary<string, string> errorMessages = new Dictionary<string, string>();

        private readonly ObservableCollection<string> scriptsInProject = new ObservableCollection<string>();
        private readonly ObservableCollection<string> services = new ObservableCollection<string>();
        private readonly ObservableCollection<string> scriptsInService = new ObservableCollection<string>();
        /// <summary>
        /// A plain list passed to every InputVariableViewModel row. RefreshInputData refills it in
        /// place rather than replacing it.
        /// </summary>
        private readonly List<string> inputData = new List<string>();
        private readonly ObservableCollection<InputVariableViewModel> inputVariables = new ObservableCollection<InputVariableViewModel>();
        private readonly ObservableCollection<OutputVariableViewModel> outputVariables = new ObservableCollection<OutputVariableViewModel>();

        /// <summary>
        /// Starts with an empty delegate so the validators can raise it without a null check.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

        public ScriptCallConfigViewModel(DesignerContext context, ScriptCallComponentModel model) : base(context)
        {
            Assert.NotNull(model, "ScriptCallModel");

            this.serviceService = context.GetService<IServiceService>();
            this.model = model;
            this.callConfig = new ScriptCallConfig();
            // The command is built after callConfig exists because it receives that object.
            this.openScriptCommand = new OpenScriptCommand(context, model, callConfig);
            // Runs last because it uses serviceService, model, callConfig and openScriptCommand,
            // all of which must already be set.
            ConfigureViewModel();
        }

        public IEnumerable<string> ScriptsInProject { get { return this.scriptsInProject; } }

        public IEnumerable<string> Services { get { return this.services; } }

        public IEnumerable<string> ScriptsInService { get { return this.scriptsInService; } }

        public IEnumerable<string> InputData { get { return this.inputData; } }

        /// <summary>
        /// Changing the mode re-validates all three names because which of them are required
        /// depends on it. When true only ScriptNameInProject is required; when false ServiceName
        /// and ScriptNameInService are required.
        /// </summary>
        public bool SameProject
        {
            get { return this.callConfig.SameProject; }
            set
            {
                this.callConfig.SameProject = value;

                // Does nothing while IoManualSetting is on or during ConfigureViewModel.
                this.RefreshIo(false);
                NotifyPropertyChanged("SameProject");
                ValidateScriptNameInProject();
                ValidateServiceName();
                ValidateScriptNameInService();
                this.openScriptCommand.NotifyCanExecuteChanged();
            }
        }

        public string ScriptNameInProject
        {
            get { return this.callConfig.ScriptNameInProject; }
            set
            {
                this.callConfig.ScriptNameInProject = value;

                this.RefreshIo(false);
                NotifyPropertyChanged(ScriptCallConfigViewModel.ScriptNameInProjectProperty);
                ValidateScriptNameInProject();
                this.openScriptCommand.NotifyCanExecuteChanged();
            }
        }

        public string ServiceName
        {
            get { return this.callConfig.ServiceName; }
            set
            {
                this.callConfig.ServiceName = value;

                // An empty service name clears the script list without querying the service;
                // otherwise the list is refilled from the service in a callback.
                // ScriptNameInService itself is left unchanged.
                if (string.IsNullOrEmpty(value))
                {
                    this.scriptsInService.Clear();
                    NotifyPropertyChanged("ScriptsInService");
                }
                else
                {
                    RefreshScriptsInService();
                }

                this.RefreshIo(false);
                NotifyPropertyChanged(ScriptCallConfigViewModel.ServiceNameProperty);
                ValidateServiceName();
                this.openScriptCommand.NotifyCanExecuteChanged();
            }
        }

        public string ScriptNameInService
        {
            get { return this.callConfig.ScriptNameInService; }
            set
            {
                this.callConfig.ScriptNameInService = value;

                this.RefreshIo(false);
                NotifyPropertyChanged(ScriptCallConfigViewModel.ScriptNameInServiceProperty);
                ValidateScriptNameInService();
                this.openScriptCommand.NotifyCanExecuteChanged();
            }
        }

        /// <summary>
        /// Changing this does not rebuild the rows. After turning it off they stay as they are
        /// until a name changes or RefreshIo is called.
        /// </summary>
        public bool IoManualSetting
        {
            get { return this.callConfig.IoManualSetting; }
            set
            {
                this.callConfig.IoManualSetting = value;
                NotifyPropertyChanged("IoManualSetting");
            }
        }

        public IEnumerable<InputVariableViewModel> InputVariables { get { return this.inputVariables; } }

        public IEnumerable<OutputVariableViewModel> OutputVariables { get { return this.outputVariables; } }

        public string Comment
        {
            get { return this.comment; }
            set
            {
                this.comment = value;
                NotifyPropertyChanged("Comment");
            }
        }

        public OpenScriptCommand OpenScriptCommand { get { return this.openScriptCommand; } }

        #region INotifyDataErrorInfo Members

        /// <summary>
        /// Returns a one-element array with the stored message, or an empty array when the property
        /// has no error.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (this.errorMessages.ContainsKey(propertyName))
            {
                return new string[] { this.errorMessages[propertyName] };
            }
            else
            {
                return new string[] { };
            }
        }

        public bool HasErrors
        {
            get { return this.errorMessages.Count > 0; }
        }

        #endregion INotifyDataErrorInfo Members

        /// <summary>
        /// A project script name is required only when SameProject is set. ErrorsChanged is raised
        /// even if the error state did not change.
        /// </summary>
        private void ValidateScriptNameInProject()
        {
            if (this.callConfig.SameProject && string.IsNullOrEmpty(this.callConfig.ScriptNameInProject))
            {
                this.errorMessages[ScriptCallConfigViewModel.ScriptNameInProjectProperty] = ScriptStrings.ScriptCallScriptRequiredErrorMessage;
            }
            else
            {
                this.errorMessages.Remove(ScriptCallConfigViewModel.ScriptNameInProjectProperty);
            }
            this.ErrorsChanged(this, new DataErrorsChangedEventArgs(ScriptCallConfigViewModel.ScriptNameInProjectProperty));
        }

        /// <summary>
        /// A service name is required only when calling a deployed script, that is when SameProject
        /// is false.
        /// </summary>
        private void ValidateServiceName()
        {
            if (!this.callConfig.SameProject && string.IsNullOrEmpty(this.callConfig.ServiceName))
            {
                this.errorMessages[ScriptCallConfigViewModel.ServiceNameProperty] = ScriptStrings.ScriptCallServiceRequiredErrorMessage;
            }
            else
            {
                this.errorMessages.Remove(ScriptCallConfigViewModel.ServiceNameProperty);
            }
            this.ErrorsChanged(this, new DataErrorsChangedEventArgs(ScriptCallConfigViewModel.ServiceNameProperty));
        }

        /// <summary>
        /// Uses the same "script required" message as ScriptNameInProject, but only when
        /// SameProject is false.
        /// </summary>
        private void ValidateScriptNameInService()
        {
            if (!this.callConfig.SameProject && string.IsNullOrEmpty(this.callConfig.ScriptNameInService))
            {
                this.errorMessages[ScriptCallConfigViewModel.ScriptNameInServiceProperty] = ScriptStrings.ScriptCallScriptRequiredErrorMessage;
            }
            else
            {
                this.errorMessages.Remove(ScriptCallConfigViewModel.ScriptNameInServiceProperty);
            }
            this.ErrorsChanged(this, new DataErrorsChangedEventArgs(ScriptCallConfigViewModel.ScriptNameInServiceProperty));
        }

        /// <summary>
        /// Adds a row with an empty name, String type and empty value. ConfigureModelIo skips rows
        /// whose name is still empty.
        /// </summary>
        public void AddInputVariableRow()
        {
            this.inputVariables.Add(new InputVariableViewModel(this.inputData)
                                        {
                                            VariableName = "",
                                            Type = IoTypeHelper.ToDisplayString(IoType.String),
                                            Value = ""
                                        });
        }

        /// <summary>
        /// A negative index, such as -1 when no row is selected, is ignored. An index at or beyond
        /// Count still throws from RemoveAt.
        /// </summary>
        public void RemoveInputVariableRow(int index)
        {
            if (index < 0) { return; }
            this.inputVariables.RemoveAt(index);
        }

        /// <summary>
        /// Adds an output row with an empty name and String type; rows left unnamed are not saved.
        /// </summary>
        public void AddOutputVariableRow()
        {
            this.outputVariables.Add(new OutputVariableViewModel
                                         {
                                             VariableName = "",
                                             Type = IoTypeHelper.ToDisplayString(IoType.String)
                                         });
        }

        public void RemoveOutputVariableRow(int index)
        {
            if (index < 0) { return; }
            this.outputVariables.RemoveAt(index);
        }

        /// <summary>
        /// Rebuilds the choices for an input row's value: the no-input placeholder, plus one entry
        /// per component with Xml output. For the script origin component the entries are its
        /// Xml-typed output keys; for any other component the entry is its name. The list is sorted
        /// afterwards, so the placeholder is not necessarily first. For example, components "B" and
        /// "A" and an origin with Xml key "doc" give the placeholder, "A", "B" and "doc" in sorted
        /// order.
        /// </summary>
        private void RefreshInputData()
        {
            this.inputData.Clear();
            this.inputData.Add(ComponentModel.NoInputDataString);
            foreach (ComponentModel comp in this.model.Script.Components.Children.Where(comp => comp.HasXmlOutput))
            {
                // Refer XmlInput
                if (comp is ScriptOriginComponentModel)
                {
                    IEnumerable<IOValueConstraint> constraints =
                        comp.OutputValueConstraints.Where(constraint => constraint.IOType == IoType.Xml);
                    foreach (IOValueConstraint constraint in constraints)
                    {
                        this.inputData.Add(constraint.Key);
                    }
                }
                else
                {
                    this.inputData.Add(comp.Name);
                }
            }
            this.inputData.Sort();
            NotifyPropertyChanged("InputData");
        }

        /// <summary>
        /// The script that owns this component is left out, so it is not offered as its own target.
        /// </summary>
        private void RefreshScriptsInProject()
        {
            ProjectModel project = this.model.Script.ScriptModel.Project;
            this.scriptsInProject.Clear();
            foreach (ScriptModel script in project.Scripts)
            {
                if (script != this.model.Script.ScriptModel)
                {
                    this.scriptsInProject.Add(script.Name);
                }
            }
            NotifyPropertyChanged("ScriptsInProject");
        }

        /// <summary>
        /// The optional callback runs after the services list has been refilled and announced.
        /// SetDefaultValues relies on this to choose a service only once the list is known.
        /// </summary>
        private void RefreshServices(Action callback = null)
        {
            this.serviceService.GetServices(serviceObjs =>
                                        {
                                            this.services.Clear();
                                            foreach (Service service in serviceObjs)
                                            {
                                                this.services.Add(service.Name);
                                            }

                                            NotifyPropertyChanged("Services");
                                            if (callback != null)
                                            {
                                                callback();
                                            }
                                        });
        }

        /// <summary>
        /// Queries with the current ServiceName. The callback runs after scriptsInService has been
        /// refilled.
        /// </summary>
        private void RefreshScriptsInService(Action callback = null)
        {
            this.serviceService.GetScriptInfos(callConfig.ServiceName, scriptInfos =>
                                              {
                                                  this.scriptsInService.Clear();
                                                  foreach (ScriptInfo info in scriptInfos)
                                                  {
                                                      this.scriptsInService.Add(info.Name);
                                                  }

                                                  NotifyPropertyChanged("ScriptsInService");
                                                  if (callback != null)
                                                  {
                                                      callback();
                                                  }
                                              });
        }

        /// <summary>
        /// Picks the first entry of each list. The service steps are chained through callbacks
        /// because the service's script list depends on ServiceName being set first. Each
        /// assignment goes through its setter, so it also refreshes the rows and re-validates.
        /// </summary>
        public void SetDefaultValues()
        {
            if (this.scriptsInProject.Count > 0)
            {
                ScriptNameInProject = this.scriptsInProject[0];
            }

            RefreshServices(() =>
                                {
                                    if (this.services.Count > 0)
                                    {
                                        ServiceName = this.services[0];
                                    }

                                    RefreshScriptsInService(() =>
                                                            {
                                                                if (this.scriptsInService.Count > 0)
                                                                {
                                                                    ScriptNameInService = this.scriptsInService[0];
                                                                }
                                                            });
                                });
        }

        /// <summary>
        /// With force the IoManualSetting check is skipped, and the branch methods clear the rows
        /// first. If the target cannot be resolved, the rows therefore end up empty rather than
        /// stale. Without force, an unresolved target leaves the existing rows as they are.
        /// </summary>
        public void RefreshIo(bool force)
        {
            if (this.ignoreRefreshIo) { return; }
            if (!force && IoManualSetting) { return; }

            // The current values are captured before the rows are rebuilt, so a value entered for
            // a variable carries over to a new row with the same name.
            Dictionary<string, string> inputValues = GetInputValues();
            if (SameProject)
            {
                RefreshSameProjectIo(inputValues, force);
            }
            else
            {
                RefreshDeployedProjectIo(inputValues, force);
            }
        }

        /// <summary>
        /// Merges three sources, each later one overriding the earlier. First come the saved field
        /// values, with an Xml value replaced by the source name of an existing data flow to that
        /// variable; then the current rows. For example, saved Xml "doc" = "" with a flow from
        /// component "Reader" gives "Reader"; if a row "doc" holds "X", the result is "X".
        /// </summary>
        private Dictionary<string, string> GetInputValues()
        {
            var result = new Dictionary<string, string>();
            // RelationModelが持っている値
            var valueMap = new Dictionary<string, string>();
            foreach (RelationModel relation in this.model.InputDataFlows)
            {
                string variableName = relation.ToName;
                // Only the first relation to a given variable name is used.
                if (valueMap.ContainsKey(variableName)) { continue; }
                valueMap.Add(variableName, GetSourceName(relation));
            }

            /// ComponentModelが持っている値（主にScriptCallConfigUnsupportedViewで用いた際の引数項目の値）
            var keys = model.Fields[ScriptCallComponentModel.KeyInputVariableName] as StringListField;
            var types = model.Fields[ScriptCallComponentModel.KeyInputVariableType] as StringListField;
            var values = model.Fields[ScriptCallComponentModel.KeyInputVariableValue] as StringListField;
            // The three field lists are read as parallel lists indexed by the same i, with the
            // length taken from keys. Add throws on a repeated key; ConfigureModelIo skips
            // duplicate names when it writes these lists.
            for (int i = 0, len = keys.Count; i < len; i++)
            {
                IoType type = IoTypeHelper.FromTypeString(types[i]);
                string key = keys[i];
                string value = values[i];
                if (type == IoType.Xml && valueMap.ContainsKey(key))
                {
                    value = valueMap[key];
                }
                result.Add(key, value);
            }

            // Uses the indexer so rows both override saved values and add names not in the fields.
            foreach (InputVariableViewModel variable in this.inputVariables)
            {
                result[variable.VariableName] = variable.Value;
            }
            return result;
        }

        /// <summary>
        /// Builds the rows only from the saved field lists, without consulting the target script.
        /// ConfigureViewModel uses it when IO is set manually. Input values come from inputValues
        /// by name, or "" when absent.
        /// </summary>
        private void RefreshBaseIo(Dictionary<string, string> inputValues)
        {
            var inVariables = new List<InputVariableViewModel>();
            var outVariables = new List<OutputVariableViewModel>();

            var keys = model.Fields[ScriptCallComponentModel.KeyInputVariableName] as StringListField;
            var types = model.Fields[ScriptCallComponentModel.KeyInputVariableType] as StringListField;
            var values = model.Fields[ScriptCallComponentModel.KeyInputVariableValue] as StringListField;

            for (int i = 0, len = keys.Count; i < len; i++)
            {
                IoType type = IoTypeHelper.FromTypeString(types[i]);
                string key = keys[i];
                string displayType = IoTypeHelper.ToDisplayString(type);
                string value = inputValues.ContainsKey(key) ? inputValues[key] : "";
                inVariables.Add(new InputVariableViewModel(this.inputData)
                                    {
                                        VariableName = key,
                                        Type = displayType,
                                        Value = value
                                    });
            }

            // The output name and type lists are read as parallel lists in the same way as the
            // input lists.
            var outKeys = model.Fields[ScriptCallComponentModel.KeyOutputVariableName] as StringListField;
            var outTypes = model.Fields[ScriptCallComponentModel.KeyOutputVariableType] as StringListField;
            for (int i = 0, len = outKeys.Count; i < len; i++)
            {
                string key = outKeys[i];
                string displayType = IoTypeHelper.ToDisplayString(IoTypeHelper.FromTypeString(outTypes[i]));
                outVariables.Add(new OutputVariableViewModel
                                     {
                                         VariableName = key,
                                         Type = displayType
                                     });
            }

            // UpdateIo sorts the rows and drops any repeated names.
            UpdateIo(inVariables, outVariables);
        }

        /// <summary>
        /// Returns the source component's name when it is non-empty. For an unnamed script origin
        /// it returns the relation's FromName, which is the origin's output key. Otherwise it
        /// returns null.
        /// </summary>
        private string GetSourceName(RelationModel model)
        {
            ComponentModel fromModel = model.FromModel;
            String variableValue = fromModel.Name;
            if (!string.IsNullOrEmpty(variableValue)) { return variableValue; }

            if (fromModel is ScriptOriginComponentModel) { return model.FromName; }
            return null;
        }

        /// <summary>
        /// When forced, the rows are cleared first, so the early returns below leave them empty.
        /// </summary>
        private void RefreshSameProjectIo(Dictionary<string, string> inputValues, bool force)
        {
            if (force)
            {
                ResetIo();
            }

            // A script name that VariableUtil reports as containing a variable is not looked up.
            if (VariableUtil.IsVariableIncluded(callConfig.ScriptNameInProject))
            {
                return;
            }

            // 対象スクリプト探索
            ScriptModel savedScript = this.model.Script.ScriptModel.Project.Scripts.Children.FirstOrDefault(
                script => script.Name == ScriptNameInProject);
            // An exact name match is required; with no match, the rows are left unchanged.
            if (savedScript == null) { return; }

            var inVariables = new List<InputVariableViewModel>();
            var outVariables = new List<OutputVariableViewModel>();
            // A variable marked both InputParam and OutputParam yields a row in each list.
            foreach (VariableModel saveVariable in savedScript.ScriptContent.Variables)
            {
                if (saveVariable.InputParam)
                {
                    string value = "";
                    if (inputValues.ContainsKey(saveVariable.Name))
                    {
                        value = inputValues[saveVariable.Name];
                    }

                    var variable = new InputVariableViewModel(this.inputData)
                                       {
                                           VariableName = saveVariable.Name,
                                           Type = IoTypeHelper.ToDisplayString(IoTypeHelper.FromTypeString(saveVariable.ValueTypeString)),
                                           Value = value
                                       };
                    inVariables.Add(variable);
                }
                if (saveVariable.OutputParam)
                {
                    var variable = new OutputVariableViewModel
                                       {
                                           VariableName = saveVariable.Name,
                                           Type = IoTypeHelper.ToDisplayString(IoTypeHelper.FromTypeString(saveVariable.ValueTypeString))
                                       };
                    outVariables.Add(variable);
                }
            }

            UpdateIo(inVariables, outVariables);
        }

        /// <summary>
        /// As with the same-project case, force clears the rows before the checks. Both names must
        /// be present and free of variables before the service is queried.
        /// </summary>
        private void RefreshDeployedProjectIo(Dictionary<string, string> inputValues, bool force)
        {
            if (force)
            {
                ResetIo();
            }

            if (VariableUtil.IsVariableIncluded(callConfig.ServiceName)
                || VariableUtil.IsVariableIncluded(callConfig.ScriptNameInService))
            {
                return;
            }

            if (string.IsNullOrEmpty(callConfig.ServiceName)
                || string.IsNullOrEmpty(callConfig.ScriptNameInService))
            {
                return;
            }

            // The rows are replaced only when the callback runs. inputValues is the snapshot taken
            // when RefreshIo was called.
            this.serviceService.GetScriptIo(callConfig.ServiceName, callConfig.ScriptNameInService, (inputs, outputs) =>
                                            {
                                                var inVariables = new List<InputVariableViewModel>();
                                                var outVariables = new List<OutputVariableViewModel>();
                                                foreach (VariableInfo info in inputs)
                                                {
                                                    string value = "";
                                                    if (inputValues.ContainsKey(info.Name))
                                                    {
                                                        value = inputValues[info.Name];
                                                    }
                                                    inVariables.Add(new InputVariableViewModel(this.inputData)
                                                                        {
                                                                            VariableName = info.Name,
                                                                            Type = IoTypeHelper.ToDisplayString(info.Type),
                                                                            Value = value
                                                                        });
                                                }
                                                foreach (VariableInfo info in outputs)
                                                {
                                                    outVariables.Add(new OutputVariableViewModel
                                                                         {
                                                                             VariableName = info.Name,
                                                                             Type = IoTypeHelper.ToDisplayString(info.Type)
                                                                         });
                                                }

                                                UpdateIo(inVariables, outVariables);
                                            });
        }

        /// <summary>
        /// Clears both row lists, going through UpdateIo so the change is announced.
        /// </summary>
        private void ResetIo()
        {
            UpdateIo(new List<InputVariableViewModel>(), new List<OutputVariableViewModel>());
        }

        /// <summary>
        /// Replaces both lists with the given rows, sorted by VariableName. When names repeat, the
        /// first row in sorted order is kept, so inputs "b", "a", "a" become "a", "b".
        /// </summary>
        private void UpdateIo(IEnumerable<InputVariableViewModel> newInputVariables, IEnumerable<OutputVariableViewModel> newOutputVariables)
        {
            this.inputVariables.Clear();
            foreach (var var in newInputVariables.OrderBy(var => var.VariableName))
            {
                if (!this.inputVariables.Any(inputVariable => inputVariable.VariableName == var.VariableName))
                {
                    this.inputVariables.Add(var);
                }
            }

            this.outputVariables.Clear();
            foreach (var var in newOutputVariables.OrderBy(var => var.VariableName))
            {
                if (!this.outputVariables.Any(outputVariable => outputVariable.VariableName == var.VariableName))
                {
                    this.outputVariables.Add(var);
                }
            }
            NotifyPropertyChanged("InputVariables");
            NotifyPropertyChanged("OutputVariables");
        }

        private void ConfigureViewModel()
        {
            // Suppresses IO rebuilding while the setters copy the saved values. The validators and
            // command notifications still run.
            this.ignoreRefreshIo = true;
            try
            {
                SameProject = this.model.SameProject;
                ScriptNameInProject = this.model.ScriptNameInProject;
                ServiceName = this.model.ServiceName;
                ScriptNameInService = this.model.ScriptNameInService;
                IoManualSetting = this.model.IoManualSetting;
            }
            finally
            {
                // Reset in finally so a throwing setter cannot leave IO refresh disabled for good.
                this.ignoreRefreshIo = false;
            }

            // Input data is filled before any rows are built, since the rows receive the inputData
            // list.
            RefreshInputData();
            RefreshScriptsInProject();
            // Called without a callback; the services list fills when the service answers.
            RefreshServices();

            // With manual IO the saved rows are restored as stored. Otherwise they are derived
            // from the target script.
            if (IoManualSetting)
            {
                RefreshBaseIo(GetInputValues());
            }
            else
            {
                RefreshIo(false);
            }
        }

        /// <summary>
        /// Copies the settings back, then the rows. CustomValidate runs last so it sees the updated
        /// fields.
        /// </summary>
        public void ConfigureModel()
        {
            this.model.SameProject = SameProject;
            this.model.ScriptNameInProject = ScriptNameInProject;
            this.model.ServiceName = ServiceName;
            this.model.ScriptNameInService = ScriptNameInService;
            this.model.IoManualSetting = IoManualSetting;

            ConfigureModelIo();
            this.model.CustomValidate();
        }

        /// <summary>
        /// Removes every existing incoming data flow, then adds one for each Xml input constraint
        /// that has a row of the same name whose value is set and is not the placeholder. A value
        /// matching neither a component nor a script variable adds no flow.
        /// </summary>
        public void CreateDataFlow()
        {
            // 削除
            ScriptContent content = this.model.Script;
            foreach(RelationModel model in this.model.InputDataFlows)
            {
                content.Relations.Remove(model);
            }

            // 追加
            foreach(IOValueConstraint constraint in this.model.InputValueConstraints)
            {
                if (constraint.IOType != IoType.Xml) { continue; }

                string key = constraint.Key;
                InputVariableViewModel variable = this.inputVariables.FirstOrDefault(variable_ => variable_.VariableName == key);
                if (variable == null) { continue; }

                string value = variable.Value;
                if (string.IsNullOrEmpty(value) || ComponentModel.NoInputDataString.Equals(value))
                {
                    continue;
                }

                // A component name takes priority over a script variable with the same name. Its
                // flow starts from the component's default Xml output key.
                ComponentModel sourceComp = content.GetComponentByName(value);
                if (sourceComp != null)
                {
                    // XmlInput以外
                    content.AddDataFlow(sourceComp, this.model, sourceComp.DefaultXmlOutput.Key, key);
                }
                else
                {
                    // Otherwise the value is treated as a variable of this script, and the flow
                    // starts from the script origin with that variable as the output name.
                    VariableModel sourceVariable = content.Variables.Children.FirstOrDefault(var => var.Name == value);
                    if (sourceVariable != null)
                    {
                        // XmlInput
                        ScriptOriginComponentModel model = content.ScriptOriginComponentModel;
                        content.AddDataFlow(model, this.model, value, key);
                    }
                }
            }    
        }

        /// <summary>
        /// Writes the rows into the model's parallel field lists. Xml input rows are stored with an
        /// empty value because their source is kept as a data flow, which GetInputValues reads
        /// back. Rows with empty names are skipped, and for inputs only the first row with a given
        /// name is kept; output names are not de-duplicated here. RefreshIO is called once all
        /// fields are set.
        /// </summary>
        private void ConfigureModelIo()
        {
            var keys = new List<string>();
            var types = new List<string>();
            var values = new List<string>();
            for (int i = 0, len = this.inputVariables.Count; i < len; i++)
            {
                string key = this.inputVariables[i].VariableName;
                // The display type is converted to an IoType and then to its stored type string.
                IoType type = IoTypeHelper.FromDisplayString(this.inputVariables[i].Type);
                string typeString = IoTypeHelper.ToTypeString(type);
                string value = "";
                if (type != IoType.Xml)
                {
                    value = this.inputVariables[i].Value;
                }

                if (string.IsNullOrEmpty(key)) { continue; }
                 // 重複チェック
                if (keys.Contains(key)) { continue; }

                keys.Add(key);
                types.Add(typeString);
                values.Add(value);
            }
            model.Fields[ScriptCallComponentModel.KeyInputVariableName].Value = keys;
            model.Fields[ScriptCallComponentModel.KeyInputVariableType].Value = types;
            model.Fields[ScriptCallComponentModel.KeyInputVariableValue].Value = values;

            var outputKeys = new List<string>();
            var outputTypes = new List<string>();
            for (int i = 0, len = this.outputVariables.Count; i < len; i++)
            {
                string key = this.outputVariables[i].VariableName;
                string type = IoTypeHelper.ToTypeString(IoTypeHelper.FromDisplayString(this.outputVariables[i].Type));
                if (string.IsNullOrEmpty(key)) { continue; }
                outputKeys.Add(key);
                outputTypes.Add(type);
            }

            model.Fields[ScriptCallComponentModel.KeyOutputVariableName].Value = outputKeys;
            model.Fields[ScriptCallComponentModel.KeyOutputVariableType].Value = outputTypes;
            model.RefreshIO();
        }
    }
}
