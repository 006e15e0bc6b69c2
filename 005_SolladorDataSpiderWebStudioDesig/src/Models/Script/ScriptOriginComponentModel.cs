/*
 * Models the fixed start node of a script, whose outputs mirror the script's XML-typed input
 * variables. The constructor builds the output list once. It then subscribes to the script's
 * variable collection, to each existing variable's field changes and to component removal, so
 * later adds, removals, renames and input-flag changes call RefreshOutput again. RefreshOutput
 * rebuilds the output constraints and carries any edited schema across by key. A rename also moves
 * the schema and any bound output schema model to the new name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class ScriptOriginComponentModel : ComponentModel
    {
        public ScriptOriginComponentModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id)
        {
            // Runs before any handler is attached, so the outputs already match the current
            // variables when events start to arrive.
            RefreshOutput();

            script.Variables.ChildModelAdded += new ContainerModelHandler<VariableModel>(OnVariableAdded);
            script.Variables.ChildModelRemoved += new ContainerModelHandler<VariableModel>(OnVariableRemoved);
            script.Components.ChildModelRemoved += new ContainerModelHandler<ComponentModel>(OnComponentRemoved);

            // Variables added later get this handler in OnVariableAdded; this loop covers only the
            // variables that existed before this model was built.
            foreach (VariableModel var in script.Variables)
            {
                var.FieldValueChanged += new FieldValueChangedHandler(OnVariableFieldValueChanged);
            }
        }

        public override bool IsRemovable
        {
            get { return false; }
        }

        public override bool IsCopyable
        {
            get { return false; }
        }

        public override bool SupportsName
        {
            get { return false; }
        }

        public override bool IsNameRequired
        {
            get { return false; }
        }

        public override bool SupportsComment
        {
            get { return false; }
        }

        public override bool RefreshIOByPropertyConfigurator
        {
            get { return false; }
        }

        public override bool SupportsPropertyConfigurator
        {
            get { return false; }
        }

        public override bool SupportsInputProcessFlow
        {
            get { return false; }
        }

        public override bool SupportsBreakpoint
        {
            get { return false; }
        }

        /// <summary>
        /// The getter always returns the fixed text; a value that is set is passed to the base but
        /// is never read back through this property.
        /// </summary>
        public override string Tooltip
        {
            get { return "start"; }
            set
            {
                base.Tooltip = value;
            }
        }

        public override string HelpContentId
        {
            get { return "designer.create_and_execute_script"; } // $NON-NLS-1$
        }

        protected override void DesignerEventHook(DataModel sender, DesignerEventArgs e)
        {
            if (e is IdentifiableNameChangeEventArgs)
                ReplaceIdentifiableName(sender, (IdentifiableNameChangeEventArgs)e);
        }

        /// <summary>
        /// Moves the bound output schema model from the old name to the new one and clears the old
        /// entry. This happens only when CheckSameScriptNonEmptyIdentifiableNameChange accepts the
        /// event and the sender is a variable.
        /// </summary>
        private void ReplaceIdentifiableName(DataModel sender, IdentifiableNameChangeEventArgs e)
        {
            if (!CheckSameScriptNonEmptyIdentifiableNameChange(e))
                return;

            if (!(sender is VariableModel))
                return;

            if (BoundOutputSchemaModelExists(e.OldName))
            {
                // Copy to the new key before clearing the old one; in the other order the model
                // would be lost.
                SetBoundOutputSchemaModel(e.NewName, GetBoundOutputSchemaModel(e.OldName));
                SetBoundOutputSchemaModel(e.OldName, null);
            }
        }

        private void OnVariableAdded(object sender, ContainerModelEventArgs<VariableModel> e)
        {
            var variable = e.Target;
            variable.FieldValueChanged += new FieldValueChangedHandler(OnVariableFieldValueChanged);

            RefreshOutput();
        }

        private void OnVariableRemoved(object sender, ContainerModelEventArgs<VariableModel> e)
        {
            var variable = e.Target;
            variable.FieldValueChanged -= new FieldValueChangedHandler(OnVariableFieldValueChanged);

            RefreshOutput();
        }

        /// <summary>
        /// Reacts to two field names only: a rename keeps the edited schema with the variable, and
        /// an input-parameter change adds or drops its output.
        /// </summary>
        private void OnVariableFieldValueChanged(IField field, FieldValueChangedEventArgs args)
        {
            if (args.Name == "name")
            {
                // The old constraint is looked up before refreshing because RefreshOutput carries
                // schemas over by key and would find nothing under the new name. Holding the old
                // object keeps its schema. Example: variable 'doc' with schema S is renamed to
                // 'doc2'; RefreshOutput creates a fresh 'doc2' constraint, and S is then copied
                // onto it.
                IOValueConstraint oldVariableOutputConstraint =
                    OutputValueConstraints.FirstOrDefault(constraint => constraint.Key == (string)args.OldValue);
                if (oldVariableOutputConstraint != null)
                {
                    RefreshOutput();
                    IOValueConstraint newVariableOutputConstraint =
                        OutputValueConstraints.FirstOrDefault(constraint => constraint.Key == (string)args.NewValue);
                    newVariableOutputConstraint.Schema = oldVariableOutputConstraint.Schema;
                }
            }
            else if (args.Name == "inputParam")
            {
                RefreshOutput();
            }
        }

        private void OnComponentRemoved(object sender, ContainerModelEventArgs<ComponentModel> e)
        {
            ComponentModel component = e.Target;

            // The script raises this event for every removed component; only this model's own
            // removal detaches the collection handlers.
            if (component != this)
                return;

            ScriptContent script = component.Script;

            script.Variables.ChildModelAdded -= new ContainerModelHandler<VariableModel>(OnVariableAdded);
            script.Variables.ChildModelRemoved -= new ContainerModelHandler<VariableModel>(OnVariableRemoved);
            script.Components.ChildModelRemoved -= new ContainerModelHandler<ComponentModel>(OnComponentRemoved);
        }

        /// <summary>
        /// Rebuilds the outputs from scratch. It creates one constraint, in variable order, for
        /// each variable that is both an input parameter and XML-typed, and each one reuses the
        /// schema saved under the same key. Example: variables a (input, XML, schema S), b (input,
        /// non-XML) and c (not input, XML) yield only a, still carrying S.
        /// </summary>
        private void RefreshOutput()
        {
            var currentValues = new Dictionary<string, string>();
            foreach (var constraint in OutputValueConstraints)
            {
                // Only XML constraints carry schemas worth keeping; Dictionary.Add throws if two
                // constraints share a key.
                if (constraint.IOType == IoType.Xml)
                {
                    currentValues.Add(constraint.Key, constraint.Schema);
                }
            }

            var outputs = new List<IOValueConstraint>();
            foreach (var var in Script.Variables)
            {
                if (var.InputParam && var.ValueType == IoType.Xml)
                {
                    var constraint = new IOValueConstraint(var.Name, var.ValueType);
                    if (currentValues.ContainsKey(constraint.Key))
                    {
                        constraint.Schema = currentValues[constraint.Key];
                    }
                    outputs.Add(constraint);
                }
            }

            OutputValueConstraints = outputs.ToArray();
            CanEditSchema = HasXmlOutput;
        }
    }
}
