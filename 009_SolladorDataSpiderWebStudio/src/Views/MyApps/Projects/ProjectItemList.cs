/*
 * Holds the observable collection of ProjectItem rows shared by the view model and every item,
 * with lookup by repository path and a snapshot of the current names.
 */
#region Imports
using System.Collections.ObjectModel;
using System.Linq;
#endregion

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects
{
	public class ProjectItemList
	{
		readonly ObservableCollection<ProjectItem> projects;

		public ProjectItemList()
		{
			projects = new ObservableCollection<ProjectItem>();
		}

		#region public members
		public ObservableCollection<ProjectItem> Projects
		{
			get
			{
				return projects;
			}
		}

		public ProjectItem Search(string repositoryPath)
		{
			// Returns the first exact path match, or null if there is none.
			return Projects.FirstOrDefault(project => project.RepositoryPath == repositoryPath);
		}

		public string[] Names
		{
			get
			{
				// A new array is built on each call. The view model uses it as the starting set of
				// taken names when it names copies.
				return
					Projects.Select(project => project.Name)
					.ToArray()
					;
			}
		}

		#endregion
	}
}
