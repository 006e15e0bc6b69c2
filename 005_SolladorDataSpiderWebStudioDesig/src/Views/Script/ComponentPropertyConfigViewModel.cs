/*
 * Builds the settings view for one script component: name, input-data source and comment fields,
 * on top of the operation groups held by the base class and its configurator. The input-data list
 * keeps a no-input marker at index 0, followed by other components with XML output and XML input
 * variables, and the selected index tracks the current data-flow source. Choosing a source in the
 * combobox changes the script's data-flow relations at once. For merge-mode variable processing, a
 * table lets users reorder the inputs, and the reorder is applied when Applied fires. Apply
 * validates the name, writes the name and comment, then applies the configurator's settings
 * asynchronously before raising Applied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    public class ComponentPropertyConfigViewModel : ConfiguratorPropertyConfigViewModel
    {
        private readonly OperationPropertyConfigurator configurator;
        private readonly bool newItem;
        private readonly bool propertyInspectorMode;
        private readonly ScriptContent script;
        private readonly ComponentModel component;
        /// <summary>
        /// Index 0 always holds ComponentModel.NoInputDataString, and SelectedInputData treats
        /// index 0 as "no input".
        /// </summary>
        private readonly List<string> inputDataList = new List<string>();
        private readonly ConfigElementField nameField;
        private readonly ConfigElementField inputDataField;
        private readonly ConfigElementField commentField;
        private readonly ConfigElementGroup commentGroup;
        /// <summary>
        /// Position in inputDataList; 0 means no data-flow source is selected.
        /// </summary>
        private int selectedIndex;

        /// <summary>
        /// Re-raised with the configurator's sender and arguments after this model has re-run its
        /// input, large-data and comment setup.
        /// </summary>
        public event EventHandler ConstraintsReset;

        /// <summary>
        /// Raised only after a successful Apply, and after the configurator's asynchronous apply
        /// when one exists.
        /// </summary>
        public event EventHandler Applied;

        public ComponentPropertyConfigViewModel(ScriptContent script, ComponentModel component, OperationPropertyConfigurator configurator, bool newItem,
                                                bool propertyInspectorMode)
            : base(component.Name, "", "", "", configurator)
        {
            this.script = script;
            this.component = component;
            this.configurator = configurator;
            this.newItem = newItem;
            this.propertyInspectorMode = propertyInspectorMode;

            EditorContext = new ScriptEditorContext(this.script, this.configurator);

            if (configurator != null)
            {
                configurator.ConstraintsReset += OnConfiguratorConstraintsReset;
            }

            // The marker is seeded before ConfigureInputData appends sources, so that index 0
            // stays reserved.
            inputDataList.Add(ComponentModel.NoInputDataString);
            selectedIndex = 0;
            ConfigureInputData();


            var fields = new List<ConfigElementField>();
            // The name field is built even when it is not shown, because in inspector mode the
            // Name getter reads its value from this field.
            var nameConstraint = FieldConstraintUtil.CreateFillin("name", "basic", ScriptStrings.ComponentName);
            var nameProperty = new SimpleProperty("name", Component.Name);
            nameField = new ConfigElementField(nameConstraint, nameProperty);
            if (component.SupportsName)
            {
                fields.Add(nameField);
            }

            // Converter components never get an input-data field, even if they have XML input.
            if (Component.HasXmlInput && !(Component is ConverterComponentModel))
            {
                EventHandler tableValueChanged = null;
                var inputDataArray = new List<Item>();
                foreach (var value in InputDataList)
                {
                    inputDataArray.Add(new Item { Value = value, DisplayString = value });
                }

                FieldConstraint inputDataConstraint = null;
                Property inputDataProperty = null;

                // In merge mode, the single combobox is replaced by a one-column table listing the
                // mapper's inputs in their current order.
                if (Component is VariableProcessingComponentModel && MappingType.Merge == ((VariableProcessingComponentModel)Component).MappingType)
                {
                    var inputDataColumn = FieldConstraintUtil.CreateFillin("inputDataColumn", "basic", ScriptStrings.ComponentInputData);
                    inputDataColumn["editable"] = false;
                    inputDataConstraint = FieldConstraintUtil.CreateTable("inputData", "basic", ScriptStrings.ComponentInputData, true, true, false,
                                                                          inputDataColumn);

                    inputDataProperty = new TableProperty("inputData", new[] { "inputDataColumn" });
                    var order = ((VariableProcessingComponentModel)Component).Inputs;
                    if (order != null && order.Length > 0)
                    {
                        // Each input becomes one row holding its source name; for example, inputs
                        // from A and B give {{"A"},{"B"}}.
                        var initialValue = new string[order.Length][];

                        for (int i = 0, end = order.Length; i < end; i++)
                        {
                            initialValue[i] = new[] { order[i].FromModel.Name };
                        }
                        inputDataConstraint.SetConstraintValue("initialValue", new ConstraintValue(typeof(string[][]), initialValue));
                    }

                    if (tableValueChanged == null)
                    {
                        // Reads the table's rows when Apply succeeds and passes the first column
                        // to ReorderInputData; an empty table leaves the order unchanged.
                        tableValueChanged += (s, e) =>
                        {
                            var values = ((TableProperty)inputDataProperty).Values;
                            if (values.Length > 0)
                            {
                                ReorderInputData(values.Select(newValue => newValue[0]).ToArray());
                            }
                        };
                    }
                    // The reorder is tied to Applied rather than to table edits, so nothing moves
                    // until Apply succeeds.
                    Applied += tableValueChanged;
                }
                else
                {
                    // The combobox offers every entry of InputDataList, including the no-input
                    // marker.
                    inputDataConstraint = FieldConstraintUtil.CreateCombobox("inputData", "basic", ScriptStrings.ComponentInputData, inputDataArray.ToArray());
                    inputDataProperty = new SimpleProperty("inputData", Component.Name);
                    // When the selection is at index 0, the property keeps the component's name as
                    // its value instead of a source.
                    if (SelectedInputData != null)
                    {
                        ((SimpleProperty)inputDataProperty).Value = SelectedInputData;
                    }
                    // A new selection updates the script's relations right away, without waiting
                    // for Apply.
                    inputDataProperty.PropertyValueChanged += (s, e) =>
                    {
                        var newInputData = ((SimpleProperty)e.NewValue).Value;
                        UpdateInputData(newInputData);
                    };
                }
                inputDataField = new ConfigElementField(inputDataConstraint, inputDataProperty);
                fields.Add(inputDataField);
            }

            if (fields.Count > 0)
            {
                // The basic group is inserted ahead of the existing groups only in inspector mode.
                if (propertyInspectorMode)
                {
                    Groups.Insert(0, new SimpleConfigElementGroup("basic", ScriptStrings.BasicSettingGroup, fields.ToArray()));
                }
            }

            // Large Data
            ConfigureLargeData();

            // Comment
            var commentConstraint = FieldConstraintUtil.CreateMultipleLineFillin("comment", "comment", ScriptStrings.ComponentComment);
            var commentProperty = new SimpleProperty("comment", Component.Comment);
            commentField = new ConfigElementField(commentConstraint, commentProperty);
            commentGroup = new SimpleConfigElementGroup("comment", ScriptStrings.CommentGroup, new[] { commentField });
            ConfigureComment();
        }

        public ScriptContent Script
        {
            get { return script; }
        }

        public ComponentModel Component
        {
            get { return component; }
        }

        public override string Name
        {
            // In inspector mode the name comes from the edited field, so validation and Apply see
            // the value typed so far.
            get { return propertyInspectorMode ? ((SimpleProperty)nameField.Property).Value : base.Name; }
            set { base.Name = value; }
        }

        public override string ModuleName
        {
            get
            {
                if (Component is DataProcessingCallComponentModel)
                {
                    return ((DataProcessingCallComponentModel)Component).ModuleName;
                }

                return base.ModuleName;
            }
        }

        public string Comment
        {
            get { return ((SimpleProperty)commentField.Property).Value; }
        }

        public override string Header
        {
            get { return newItem ? string.Format(ScriptStrings.ComponentHeaderNew, DisplayName) : string.Format(ScriptStrings.ComponentHeader, DisplayName); }
        }

        public override string DisplayName
        {
            // Without a configurator the display name is empty, and so is the label part of Header
            // and Description.
            get { return configurator != null ? configurator.OperationLabel + ScriptStrings.Operation : ""; }
        }

        public override string Description
        {
            get { return newItem ? string.Format(ScriptStrings.ComponentDescriptionNew, DisplayName) : string.Format(ScriptStrings.ComponentDescription, DisplayName); }
        }

        private void OnConfiguratorConstraintsReset(object sender, ConstraintResetEventArgs e)
        {
            // These three values depend on the configurator's operation label, which may change on
            // reset.
            NotifyPropertyChanged("Header");
            NotifyPropertyChanged("DisplayName");
            NotifyPropertyChanged("Description");

            ConfigureInputData();
            ConfigureLargeData();
            ConfigureComment();

            var handler = ConstraintsReset;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public override void Apply(Action callback = null)
        {
            if (callback == null)
            {
                callback = () => { };
            }

            // If validation fails, the callback still runs, but nothing is written and Applied is
            // not raised.
            if (ComponentNameValidator.Validate(this.Script, component, this.Name) != ValidationResult.Success)
            {
                callback();
                return;
            }

            // Name and comment are written before the configurator applies, so they remain even if
            // the asynchronous apply reports an exception.
            component.Name = Name;
            component.Comment = Comment;

            if (configurator != null)
            {
                configurator.ApplyConfigAsync(component, true, (exception) =>
                                                                   {
                                                                       // On an exception the user is notified, and neither
                                                                       // Applied nor the callback runs.
                                                                       if (exception != null)
                                                                       {
                                                                           UserNotification.Error(exception);
                                                                       }
                                                                       else
                                                                       {
                                                                           OnApplied();
                                                                           callback();
                                                                       }
                                                                   });
            }
            else
            {
                OnApplied();
                callback();
            }
        }

        private void OnApplied()
        {
            EventHandler handler = Applied;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public bool VisibleInputDataField
        {
            // The field is visible when either the configurator or the component reports XML
            // input.
            get { return configurator == null ? component.HasXmlInput : configurator.HasXmlInput || component.HasXmlInput; }
        }

        public List<string> InputDataList
        {
            get { return inputDataList; }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set { selectedIndex = value; }
        }

        public string SelectedInputData
        {
            get { return selectedIndex > 0 ? inputDataList[SelectedIndex] : null; }
        }

        public void UpdateInputData()
        {
            UpdateInputData(SelectedInputData);
        }

        private void ConfigureInputData()
        {
            if (!VisibleInputDataField)
                return;

            // Empty defaults leave the marker selected when the component has no incoming data
            // flow.
            string fromID = "";
            string fromName = "";

            if (component.InputDataFlow != null)
            {
                fromID = component.InputDataFlow.FromID;
                fromName = component.InputDataFlow.FromName;
            }

            // Script-origin components are skipped, and the component's own name is not added. The
            // selection is matched by the flow's source ID.
            foreach (ComponentModel c in component.Script.GetComponentsWithXmlOutput())
            {
                if (c is ScriptOriginComponentModel)
                    continue;

                if (c != component)
                {
                    inputDataList.Add(c.Name);
                }
                if (c.ID.Equals(fromID))
                {
                    selectedIndex = inputDataList.Count - 1;
                }
            }

            // Only XML input parameters are offered as sources, and they are matched to the
            // current flow by name rather than ID.
            foreach (VariableModel v in component.Script.Variables)
            {
                if (v.InputParam && v.ValueType == IoType.Xml)
                {
                    inputDataList.Add(v.Name);
                    if (v.Name == fromName)
                    {
                        selectedIndex = inputDataList.Count - 1;
                    }
                }
            }
        }

        private void ConfigureLargeData()
        {
            // Parallel Streaming 일 경우 대용량 데이터를 숨김
            if (script.IsParallelStreaming)
            {
                // Scans from the end and removes only the first group keyed "XMLFW" that it finds.
                for (int i = Groups.Count - 1; i >= 0; i--)
                {
                    var group = Groups[i];

                    if ("XMLFW".Equals(group.Key))
                    {
                        Groups.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        private void ConfigureComment()
        {
            if (!component.SupportsComment)
                return;

            // The Contains check avoids adding a duplicate group when this runs again after a
            // constraint reset.
            if (!Groups.Contains(commentGroup))
            {
                Groups.Add(commentGroup);
            }

            // Each call adds one more handler, which adds the comment group back on any property
            // change if the group is missing from Groups.
            PropertyChanged += (s, a) =>
                               {
                                   if (!Groups.Contains(commentGroup))
                                   {
                                       Groups.Add(commentGroup);
                                   }
                               };
        }

        private void UpdateInputData(string newValue)
        {
            // Linear search by value; if nothing matches, selectedIndex keeps its previous value.
            int index = 0;
            foreach (var value in InputDataList)
            {
                if (value.Equals(newValue))
                {
                    selectedIndex = index;
                    break;
                }
                ++index;
            }

            if (SelectedInputData == null)
            {
                // Incoming data-flow relations are collected first and removed afterwards, so
                // script.Relations is not changed while it is being enumerated.
                var deleteRelation = new List<RelationModel>();

                foreach (var relation in script.Relations)
                {
                    if (RelationType.DataFlow == relation.RelationType
                        && relation.ToID == component.ID)
                    {
                        deleteRelation.Add(relation);
                    }
                }

                foreach (var relation in deleteRelation)
                {
                    script.Relations.Remove(relation);
                }
            }
            else
            {
                // AddDataFlow receives the chosen source's name, which may be a component or an
                // XML input variable.
                script.AddDataFlow(SelectedInputData, component);
            }
        }

        private void ReorderInputData(string[] newValues)
        {
            Assert.IsTrue(Component is VariableProcessingComponentModel, "component is mapper");
            Assert.Equals(MappingType.Merge, ((VariableProcessingComponentModel)Component).MappingType, "mapping type = merge");

            var component = (VariableProcessingComponentModel)Component;

            // A working copy of the input names, kept in step with each ReorderInput call so later
            // positions compare against the current order.
            var inputNames = new List<string>(component.Inputs.Select(relation => relation.FromModel.Name));

            for (int i = 0; i < newValues.Length; i++)
            {
                var newValue = newValues[i];
                // Positions that already match are skipped, as are names that are not in
                // InputDataList.
                if (inputNames[i] != newValue && InputDataList.Contains(newValue))
                {
                    // Example: inputs [A,B,C] and new values [C,A,B]. At i=0, C is found at 2, so
                    // ReorderInput(2,0) runs and the names become [C,A,B]. At i=1 and i=2 the
                    // names already match.
                    int itemIndex = inputNames.Select((value, index) => new { value, index }).First(item => item.value == newValue).index;

                    ((VariableProcessingComponentModel)Component).ReorderInput(itemIndex, i);

                    // Name List 도 오더에 맞게 갱신
                    var item = inputNames[itemIndex];
                    inputNames.RemoveAt(itemIndex);
                    inputNames.Insert(i, item);
                }
            }
        }

        /// <summary>
        /// Same check as in Apply, but a failure throws ValidationException carrying the
        /// validator's message.
        /// </summary>
        protected override void ValidateName(string newName)
        {
            ValidationResult validationResult = ComponentNameValidator.Validate(this.Script, component, newName);

            if (validationResult != ValidationResult.Success)
            {
                throw new ValidationException(validationResult.ErrorMessage);
            }
        }
    }
}
