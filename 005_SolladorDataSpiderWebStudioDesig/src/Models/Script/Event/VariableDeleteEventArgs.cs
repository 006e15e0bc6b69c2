/*
 * Immutable event payload pairing a script with the variable removed from it. Both are set once in
 * the constructor.
 */
using Sollador.DataSpider.WebStudio.Designer.Models.Script;


namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Event
{
    public class VariableDeleteEventArgs : DesignerEventArgs
    {
        private readonly ScriptContent script;
        private readonly VariableModel variable; 

        /// <summary>
        /// Arguments are stored as given, with no null checks.
        /// </summary>
        public VariableDeleteEventArgs(ScriptContent script, VariableModel variable)
        {
            this.script = script;
            this.variable = variable; 
        }

        public ScriptContent Script
        {
            get { return script; }
        }

        public VariableModel Variable
        {
            get { return variable; }
        }
    }
}
