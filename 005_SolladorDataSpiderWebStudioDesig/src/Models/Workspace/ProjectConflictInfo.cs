/*
 * Finds, in an update result, the local scripts that share a name with a remote script but have a
 * different ID, and keeps them alongside the result.
 */
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Workspace
{
    public class ProjectConflictInfo
    {
        private readonly UpdateResult updateResult;
        private readonly ScriptModel[] projectConflictScripts;

        public ProjectConflictInfo(UpdateResult updateResult)
        {
            this.updateResult = updateResult;

            var list = new System.Collections.Generic.List<ScriptModel>();
            // Every local script is compared with every remote script, and a local script is added
            // once per match; with two remote "A" scripts of other IDs, local "A" appears twice.
            // Null projects or script collections fail here.
            foreach (ScriptModel l in this.updateResult.LocalProject.Scripts)
            {
                foreach (ScriptModel r in this.updateResult.RemoteProject.Scripts)
                {
                    if (r.Name == l.Name && r.ID != l.ID)
                    {
                        list.Add(l);
                    }
                }
            }
            projectConflictScripts = list.ToArray();
        }

        public UpdateResult UpdateResult
        {
            get { return updateResult; }
        }
        public ScriptModel[] ProjectConflictScripts
        {
            get { return projectConflictScripts; }
        }
    }
}
