/*
 * Immutable event payload holding a script plus the old and new name of something identifiable in
 * it. The constructor sets all three values once, and they are exposed only through getters.
 */
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Event
{
    public class IdentifiableNameChangeEventArgs : DesignerEventArgs
    {
        private readonly ScriptContent script;
        private readonly String oldName;
        private readonly String newName;

        /// <summary>
        /// No argument is checked, so any of the three may be null.
        /// </summary>
        public IdentifiableNameChangeEventArgs(ScriptContent script, String oldName, String newName)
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
