/*
 * Immutable event payload pairing a script with the variable added to it. Both are fixed at
 * construction and exposed read-only.
 */
using Sollador.DataSpider.WebStudio.Designer.Models.Script;



namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Event
{
    public class VariableAddEventArgs : DesignerEventArgs
    {

        private readonly ScriptContent script;
        private readonly VariableModel variable;

        /// <summary>
        /// Neither argument is checked for null.
        /// </summary>
        public VariableAddEventArgs(ScriptContent script, VariableModel variable)
        {
            this.script = script;
            this.variable = variable;
             
        }

        public ScriptContent Script
        {
            get { return script; }
        }

        /// <summary>
        /// 追加変数
        /// </summary>
        public VariableModel Variable
        {
            get { return variable; }
        }
    }

}
