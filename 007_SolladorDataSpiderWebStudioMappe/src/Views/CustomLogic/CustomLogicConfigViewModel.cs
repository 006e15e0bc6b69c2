/*
 * Edits the name, group and comment of a custom logic definition and writes them back to the
 * project's definitions on Apply. The constructor that takes a LogicModel reads the definition ID
 * from the logic and is read-only by default. The constructor that takes the definitions directly
 * is editable by default. Init fills the three values from the existing definition, or generates a
 * fresh name when there is no ID, and builds the form fields. Changes to the name or the group
 * re-run a duplicate-name check that sets or clears the field's error. Apply creates the group if
 * needed, then creates or updates the definition and records the new ID on the logic model.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using DSResources = Sollador.DataSpider.WebStudio.Resources.Mapper.CustomLogicStrings;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic {
    public class CustomLogicConfigViewModel : TemplatePropertyConfigViewModel {
        private readonly string displayName;
        private readonly string description;
        private readonly CustomLogicDefinitions definitions;

        #region models

        /// <summary>
        /// Backing values for the form fields; definitionId stays "" until Apply creates a
        /// definition.
        /// </summary>
        private readonly SimpleProperty definitionName = new SimpleProperty("definitionName", "");
        private readonly SimpleProperty groupName = new SimpleProperty("groupName", "");
        private readonly SimpleProperty comment = new SimpleProperty("comment", "");
        private readonly SimpleProperty definitionId = new SimpleProperty("definitionId", "");

        /// <summary>
        /// Kept so that CheckDuplicatedName can set its error message and refresh the field.
        /// </summary>
        private FieldConstraint definitionNameFillin;
        private ConfigElementField definitionNameField;

        #endregion

        /// <summary>
        /// Null when built through the constructor that takes the definitions directly; Apply then
        /// has no logic model to update.
        /// </summary>
        private readonly LogicModel logicModel;
        private readonly bool isEditable;

        /// <summary>
        /// The chained constructor runs Init before logicModel is assigned, so Init cannot rely on
        /// it.
        /// </summary>
        public CustomLogicConfigViewModel(LogicModel model, bool editable = false)
            : this(
                (CustomLogicDefinitions)model.MappingDocumentModel.Mapping.Script.ScriptModel.Project.CustomLogicDefinitions,
                model.DisplayName, model.Description, CustomLogicConfigurator.GetDefinitionId(model), editable) {
            logicModel = model;
            Name = logicModel.Comment;
        }

        public CustomLogicConfigViewModel(CustomLogicDefinitions definitions, string displayName, string description, string definitionId = "", bool editable = true) {
            this.displayName = displayName;
            this.description = description;
            this.definitions = definitions;
            this.definitionId.Value = definitionId;
            isEditable = editable;
            Init();
        }

        private void Init() {
            // An empty ID means a new definition; NamingManager picks a default name that differs
            // from the names of the definitions with group "".
            if (definitionId.Value == "") {
                var manager = new NamingManager(definitions.GetDefinitionsByGroup(""));
                definitionName.Value = manager.NewName(DSResources.ConfiguratorDefaultName);
            }
            else {
                CustomLogicDefinition definition = definitions.GetDefinitionByID(definitionId.Value);
                definitionName.Value = definition.Name;
                groupName.Value = definition.Group;
                comment.Value = definition.Comment;
            }
            // Each existing group becomes a choice whose display text and value are both the group
            // name.
            List<Item> items = new List<Item>();
            foreach (var group in definitions.Groups) {
                items.Add(new Item() { DisplayString = group.Name, Value = group.Name, Enabled = "true" });
            }

            definitionNameFillin = FieldConstraintUtil.CreateFillin("definitionName", "default", DSResources.ConfiguratorDefinitionNameLabel);
            definitionNameField = new ConfigElementField(definitionNameFillin, definitionName);
            FieldConstraint groupNameFillin;
            // Editable forms let the user choose a group from the list; read-only forms show a
            // plain text field.
            if (isEditable)
                groupNameFillin = FieldConstraintUtil.CreateFillinMulti("groupName", "default", DSResources.ConfiguratorGroupNameLabel, items.ToArray());
            else
                groupNameFillin = FieldConstraintUtil.CreateFillin("groupName", "default", DSResources.ConfiguratorGroupNameLabel);
            FieldConstraint commentFillin = FieldConstraintUtil.CreateMultipleLineFillin("comment", "default", DSResources.ConfiguratorDescriptionLabel);
            // Read-only mode locks all three fields through each constraint's "editable" entry.
            if (!isEditable) {
                definitionNameFillin["editable"] = false;
                groupNameFillin["editable"] = false;
                commentFillin["editable"] = false;
            }

            Groups.Add(new SimpleConfigElementGroup("default", DSResources.ConfiguratorSettingsGroupLabel,
                                                    new[] { definitionNameField,
                                                    new ConfigElementField(groupNameFillin, groupName),
                                                    new ConfigElementField(commentFillin, comment) }));
            // Listeners are attached after the initial values are set, so the assignments in Init
            // do not trigger the check.
            definitionName.PropertyValueChanged += (s, e) => CheckDuplicatedName();
            groupName.PropertyValueChanged += (s, e) => CheckDuplicatedName();
        }

        /// <summary>
        /// An empty name gives the required error. A name that another definition in the same group
        /// already uses gives the duplicate error. Example: group "A" holds "X" with ID "1".
        /// Editing ID "1" as "X" passes, but a new definition (ID "") named "X" fails. Otherwise
        /// the error is cleared.
        /// </summary>
        private void CheckDuplicatedName() {
            string newName = ((SimpleProperty)definitionNameField.Property).Value;

            if (string.IsNullOrEmpty(newName)) {
                definitionNameFillin.ErrorMessage = DSResources.ConfiguratorNameRequiredError;
                NotifyPropertyError(definitionName.Name, DSResources.ConfiguratorNameRequiredError);
            }
            else if (definitions.GetDefinitionsByGroup(groupName.Value).Any(def => def.Name == newName && def.ID != definitionId.Value)) {
                definitionNameFillin.ErrorMessage = DSResources.ConfiguratorNameDuplicatedError;
                NotifyPropertyError(definitionName.Name, DSResources.ConfiguratorNameDuplicatedError);
            }
            else {
                definitionNameFillin.ErrorMessage = null;
                ResetPropertyError(definitionName.Name);
            }
            // Runs after every outcome so the field shows the message that was just set or
            // cleared.
            definitionNameField.NotifyConstraintChanged();
        }

        #region Implementation of IConfigurator

        /// <summary>
        /// Always empty; DisplayName and Description come from the constructor arguments.
        /// </summary>
        public override string Header {
            get { return ""; }
        }

        public override string DisplayName {
            get { return displayName; }
        }

        public override string Description {
            get { return description; }
        }

        public string DefinitionId {
            get { return definitionId.Value; }
        }

        /// <summary>
        /// A non-empty group name that no existing group has is created before the definition uses
        /// it.
        /// </summary>
        public override void Apply(Action callback = null) {
            if (groupName.Value != "" && definitions.Groups.FirstOrDefault(group => group.Name == groupName.Value) == null) {
                definitions.AddGroup(groupName.Value, "");
            }

            // A new definition gets one default input handler. Its ID is stored so that a second
            // Apply updates it instead of creating another.
            if (definitionId.Value == "") {
                var definition = definitions.CreateDefinition(definitionName.Value, comment.Value, groupName.Value);
                definition.Mapping.AddInputHandler(new CustomLogicHandlerModel(MappingIOModel.InputOutput.Input) {
                    Name = DSResources.ConfiguratorHandlerDefaultName
                });
                definitionId.Value = definition.ID;
                if (logicModel != null) {
                    CustomLogicConfigurator.SetDefinitionId(logicModel, definition.ID);
                }
            }
            else {
                // An existing definition is updated in place with the three edited values.
                var definition = definitions.GetDefinitionByID(definitionId.Value);
                definition.Name = definitionName.Value;
                definition.Group = groupName.Value;
                definition.Comment = comment.Value;
            }

            if (callback != null)
                callback();
        }

        /// <summary>
        /// Returns group, comment and ID; the definition name is not included.
        /// </summary>
        public override Property[] GetProperties() {
            return new Property[] { groupName, comment, definitionId };
        }

        #endregion
    }
}
