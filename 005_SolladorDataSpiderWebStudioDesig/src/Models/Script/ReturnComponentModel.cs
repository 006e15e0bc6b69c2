/*
 * Models the end component of a script, whose inputs mirror the script's output variables: one
 * input constraint per variable that is an output parameter of XML type. The constructor builds
 * that list, then subscribes to variable additions and removals, to field changes of every
 * existing and later variable, and to component removal. Each of these events rebuilds or patches
 * the list. Schemas attached to inputs survive rebuilds by matching the variable name, and renames
 * are applied in place. Removing this component from the script detaches the container
 * subscriptions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    /// <summary>
    /// end Component Model
    /// </summary>
    public class ReturnComponentModel : TerminalComponentModel
    {
        public ReturnComponentModel(DesignerContext context, ScriptContent script, string id) : base(context, script, id)
        {
            RefreshInput();

            // Variables added later get their field-change handler in OnVariableAdded, so the loop
            // below wires only the existing ones.
            script.Variables.ChildModelAdded += OnVariableAdded;
            script.Variables.ChildModelRemoved += OnVariableRemoved;

            script.Components.ChildModelRemoved += OnComponentRemoved;

            foreach (VariableModel variable in script.Variables)
            {
                variable.FieldValueChanged += OnVariableFieldValueChanged;
            }
            
        }


        #region overriding method

        public override bool SupportsName
        {
            get
            {
                return false;
            }
        }

        public override bool SupportsComment
        {
            get
            {
                return false;
            }
        }

        public override bool SupportsMultipleInputDataFlow
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns false; this component's inputs come from RefreshInput and the variable events
        /// instead.
        /// </summary>
        public override bool RefreshIOByPropertyConfigurator
        {
            get
            {
                return false;
            }
        }

        public override string Tooltip
        {
            // The getter always returns the fixed text, so a value passed to the setter reaches
            // the base class but is not read back here.
            get { return "end"; }
            set { base.Tooltip = value; }
        }

        public override string HelpContentId
        {
            get { return "adapter.basic.end"; }
        }
        #endregion


        #region Event Handler

        void OnVariableAdded(object sender, ContainerModelEventArgs<VariableModel> e)
        {
            VariableModel variable = e.Target;
            variable.FieldValueChanged += OnVariableFieldValueChanged;
            RefreshInput();

        }

        void OnVariableRemoved(object sender, ContainerModelEventArgs<VariableModel> e)
        {
            VariableModel variable = e.Target;
            variable.FieldValueChanged -= OnVariableFieldValueChanged;
            RefreshInput();
        }

        void OnVariableFieldValueChanged(IField field, FieldValueChangedEventArgs args)
        {
            if (args.Name == "name")
            {
                // A rename matters only if the old name was an input key. RefreshInput rebuilds
                // keys from the current names and so would not find the old schema under the new
                // key, so the schema is copied across explicitly.
                IOValueConstraint oldConstraint = InputValueConstraints.FirstOrDefault(constraint => constraint.Key == (string)args.OldValue);
                if (oldConstraint != null)
                {
                    RefreshInput();
                    IOValueConstraint newConstraint = InputValueConstraints.FirstOrDefault(constraint => constraint.Key == (string)args.NewValue);
                    newConstraint.Schema = oldConstraint.Schema;
                }
            }
            else if (args.Name == "outputParam")
            {
                // Toggling outputParam adds the variable to the input list or drops it.
                RefreshInput();
            }
        }

        void OnComponentRemoved(object sender, ContainerModelEventArgs<ComponentModel> e)
        {

            ComponentModel model = e.Target;
            // The event fires for any removed component, so only this component's own removal
            // detaches the script-level handlers.
            if (model != this) return;
            ScriptContent script = model.Script;
            script.Variables.ChildModelAdded -= OnVariableAdded;
            script.Variables.ChildModelRemoved -= OnVariableRemoved;
            script.Components.ChildModelRemoved -= OnComponentRemoved;
        }

        #endregion

        #region private method

        private void RefreshInput()
        {
            // Snapshot of the existing XML input schemas keyed by variable name, taken before the
            // constraint array is replaced.
            Dictionary<string, string> schemaMap = new Dictionary<string, string>();
            foreach (IOValueConstraint constraint in InputValueConstraints)
            {
                if (constraint.IOType == IoType.Xml)
                {
                    schemaMap.Add(constraint.Key, constraint.Schema);
                }
            }

            var constraints = new List<IOValueConstraint>();
            foreach (VariableModel variable in Script.Variables)
            {
                // Example: variables a (XML, output), b (string, output) and c (XML, not output)
                // yield a single constraint a, which keeps the schema a had before the rebuild.
                if (variable.OutputParam && variable.ValueType == IoType.Xml)
                {
                    IOValueConstraint constraint = new IOValueConstraint(variable.Name, variable.ValueType);
                    if (schemaMap.ContainsKey(constraint.Key))
                    {
                        constraint.Schema = schemaMap[constraint.Key];
                    }
                    constraints.Add(constraint);

                }
            }

            InputValueConstraints = constraints.ToArray();

            // Recomputed after the new constraints are in place.
            CanEditSchema = HasXmlInput;
        }

        protected override void DesignerEventHook(DataModel sender, DesignerEventArgs e)
        {
            if (e is IdentifiableNameChangeEventArgs)
            {
                ReplaceIdentifiableName(sender, (IdentifiableNameChangeEventArgs)e);
            }
        }

        private void ReplaceIdentifiableName(DataModel sender, IdentifiableNameChangeEventArgs e)
        {
            // Proceeds only when the base check accepts the name-change event.
            if (!CheckSameScriptNonEmptyIdentifiableNameChange(e)) return;

            // 변수 일 때만 변경
            if (!(sender is VariableModel)) return;

            VariableModel variable = (VariableModel)sender;
            // Non-XML variables never become inputs, so their renames cannot match a key.
            if (variable.ValueType != IoType.Xml) return;
            foreach (IOValueConstraint inputValueConstraint in InputValueConstraints)
            {
                if (inputValueConstraint.Key.Equals(e.OldName))
                {
                    // Renaming the key in place keeps the existing constraint object and its
                    // schema without a full rebuild.
                    inputValueConstraint.Key = e.NewName;
                }
            }
        }

        #endregion

    }
}
