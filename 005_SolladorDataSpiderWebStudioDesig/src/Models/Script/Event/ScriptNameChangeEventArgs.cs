/*
 * Immutable event payload for a script rename: the script plus its old and new names. The
 * constructor stores them and they are read back through getters.
 */
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Event
{
    public class ScriptNameChangeEventArgs : DesignerEventArgs
    {
        private readonly ScriptContent script;
        private readonly String oldName;
        private readonly String newName;

        /// <summary>
        /// Arguments are stored as given, with no null checks.
        /// </summary>
        public ScriptNameChangeEventArgs(ScriptContent script, String oldName, String newName)
        {
            this.script = script;
            this.oldName = oldName;
            this.newName = newName;
        }

        public ScriptContent Script
        {
            get { return script; }
        }

        public string OldName
        {
            get { return oldName; }
        }

        public string NewName
        {
            get { return newName; }
        }
    }
}
