/*
 * Event payload for a variable value type change. It carries only the script, not which variable
 * changed.
 */
using Sollador.DataSpider.WebStudio.Designer.Models.Script;


namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Event
{
    public class VariableValueTypeChangeEventArgs : DesignerEventArgs
    {
        private readonly ScriptContent script;

        public VariableValueTypeChangeEventArgs(ScriptContent script)
        {
            this.script = script;
        }

        public ScriptContent Script
        {
            get { return script; }
        }
    }
}
