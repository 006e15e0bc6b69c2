/*
 * Finds the project for the current selection by checking project, script, folder, then variable,
 * and returns null when nothing is selected.
 */
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
    public static class ContextServiceExtension
    {
        public static ProjectModel GetProject(this IContextService service)
        {
            if (service.SelectedProject != null)
            {
                return service.SelectedProject;
            }
            else if (service.SelectedScript != null)
            {
                return service.SelectedScript.Project;
            }
            else if (service.SelectedFolder != null)
            {
                return service.SelectedFolder.Project;
            }
            else if (service.SelectedVariable != null)
            {
                // A selected variable reaches its project through its script's model.
                return service.SelectedVariable.Script.ScriptModel.Project;
            }
            else
            {
                return null;
            }
        }
    }
}
