/*
 * Event payload for a variable I/O type change. It carries only the script, not which variable
 * changed.
 */
using Sollador.DataSpider.WebStudio.Designer.Models.Script;


namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Event
{
    public class VariableIOTypeChangeEventArgs : DesignerEventArgs
    {
        private readonly ScriptContent script;

        public VariableIOTypeChangeEventArgs(ScriptContent script)
        {
            this.script = script;
        }

        public ScriptContent Script
        {
            get { return script; }
        }
    }
}
