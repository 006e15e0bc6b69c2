/*
 * Builds the variable input assistants that the designer's editors use to suggest names while a
 * script is edited. Both factory methods create an assistant and fill it through one shared helper
 * with three groups of names: the script's own variables, the outputs of its components written as
 * "component:key", and the environment variables. The script is fixed when the context is
 * constructed, so every assistant it creates reflects that one script. Without a script, null is
 * handed over for the first two groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Designer.Views
{
    /// <summary>
    /// Editor context for the designer; it holds one script and has no other state.
    /// </summary>
    public class DesignerEditorContext : EditorContext
    {
        private readonly ScriptContent currentScript;
        /// <summary>
        /// Initializes a new instance of the <see cref="DesignerEditorContext"/> class.
        /// </summary>
        public DesignerEditorContext() : this(null)
        {
        }

        /// <summary>
        /// The script may be null, as the parameterless constructor passes; the helpers below check
        /// for that.
        /// </summary>
        public DesignerEditorContext(ScriptContent script)
        {
            this.currentScript = script;
        }

        /// <summary>
        /// Gets the current script.
        /// </summary>
        /// <value>The current script.</value>
        public ScriptContent CurrentScript
        {
            get
            {
                return this.currentScript;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [has variable input assistant].
        /// </summary>
        public bool HasVariableInputAssistant()
        {
            return true;
        }

        public bool HasTableVariableInputAssistant()
        {
            return true;
        }

        public IVariableInputAssistant CreateVariableInputAssistant()
        {
            // The assistant is tagged as a designer assistant before it is filled.
            var assistant = new VariableInputAssistant() { Type = AssistantType.Designer };

            // The table assistant is filled in the same way, so both offer the same names.
            SetVariables(assistant, this.currentScript);

            return assistant;
        }

        public IVariableInputAssistant CreateTableVariableInputAssistant()
        {
            var assistant = new TableVariableInputAssistant() { Type = AssistantType.Designer };

            SetVariables(assistant, this.currentScript);

            return assistant;
        }

        /// <summary>
        /// Sets the variables.
        /// </summary>
        /// <param name="assistant">The assistant.</param>
        /// <param name="script">The script.</param>
        private static void SetVariables(IVariableInputAssistant assistant, ScriptContent script)
        {
            // While a logout is running, the assistant is returned without any names being set.
            if (WebStudio.Views.Studio.Instance.IsLogoutInProgress)
            {
                return;
            }

            // Script and component names are only read when a script exists; otherwise both
            // setters receive null.
            assistant.SetScriptVariables(script == null ? null : GetScriptVariables(script));
            assistant.SetComponentVariables(script == null ? null : GetComponentVariables(script));

            VariableInputAssistantUtil.SetEnvironmentVariables(assistant);
        }

        private static string[] GetScriptVariables(ScriptContent script)
        {
            // Invalid and incoming variables are left out, and the remaining names keep the order
            // of the script's variable children.
            var variables = from var in script.Variables.Children.Where(var => var.ValueType != IoType.Invalid && var.ValueType != IoType.Incoming) select var.Name;

            return variables.ToArray();
        }

        /// <summary>
        /// Gets the (Component) #{ component:key } variables.
        /// </summary>
        /// <param name="script">The script.</param>
        private static string[] GetComponentVariables(ScriptContent script)
        {
            //Name Value
            var mapComponentNameAndOutputs = new Dictionary<string, IEnumerable<IOValueConstraint>>();

            // Entries are keyed by component name, so a later component with the same name
            // replaces an earlier one's outputs.
            foreach (var component in script.GetComponentsWithOutput())
            {
                // Incoming outputs are dropped here; the filter is lazy and only runs when the
                // names are built below.
                var filteredOutputValueConstraints = component.OutputValueConstraints.Where(item => item.IOType != IoType.Incoming);
                mapComponentNameAndOutputs[component.Name] = filteredOutputValueConstraints;
            }

            var stringComponentVariable = new List<string>();
            foreach (var compName in mapComponentNameAndOutputs.Keys)
            {
                // Each remaining output becomes "name:key"; for example, a component "Read" with
                // keys "count" and "error" yields "Read:count" and "Read:error".
                var converted = mapComponentNameAndOutputs[compName].Select(item => string.Format("{0}:{1}", compName, item.Key));
                stringComponentVariable.AddRange(converted);
            }

            return stringComponentVariable.ToArray();
        }
    }
}
