/*
 * Carries the outcome of a project update: the conflict status, the local and remote projects,
 * conflict details, and a list of conflicting scripts that grows through AddConflictScript.
 */
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Workspace
{
    public class UpdateResult
    {
        private List<ScriptModel> conflictScriptList = new List<ScriptModel>();

        public ConflictStatus ConflictStatus { get; set; }

        public ProjectModel LocalProject { get; set; }

        public ProjectModel RemoteProject { get; set; }

        public ConflictInfo ConflictInfo { get; set; }

        public ScriptModel[] ConflictScripts
        {
            // Each read returns a new array, so later AddConflictScript calls do not change arrays
            // already handed out; duplicates and nulls are kept.
            get { return conflictScriptList.ToArray(); }
        }

        public void AddConflictScript(ScriptModel script)
        {
            conflictScriptList.Add(script);
        }
    }
}
