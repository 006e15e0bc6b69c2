/*
 * Holds a workspace's projects in one container and looks a project up by its repository path.
 */
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Project
{
    public class WorkspaceModel : DataModel
    {
        private readonly ContainerModel<ProjectModel> projects = new ContainerModel<ProjectModel>();
        public ContainerModel<ProjectModel> Projects
        {
            get { return projects; }
        }

        public ProjectModel GetProject(string repositoryPath)
        {
            // Uses case-sensitive ordinal string equality and returns the first match, or the
            // default value when no project matches.
            return projects.Children.FirstOrDefault(project => project.RepositoryPath == repositoryPath);
        }
    }
}
