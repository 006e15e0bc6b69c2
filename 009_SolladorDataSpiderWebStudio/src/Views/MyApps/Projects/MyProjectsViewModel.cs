/*
 * Backs a bindable list of the user's projects that is kept in step with the project service.
 * Delete, rename and copy all go through that service, and the collection is patched in the
 * service's callbacks. The constructor fills the list once and rebuilds it whenever the service
 * raises ProjectListUpdated, so a rebuild throws away every ProjectItem and creates new ones. A
 * paste gives each clipboard item a fresh name and turns paste off until a countdown of all the
 * copy callbacks reaches zero. Renames start from each item's Renamed event, which
 * CreateProjectItem wires up.
 */
#region Imports
using System;
using System.Collections.Generic;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Explorer;
#endregion

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects
{
	public class MyProjectsViewModel : StudioBaseViewModel
	{
		public event EventHandler<DeleteNotPermittedEventArgs> DeleteNotPermitted = delegate { };
		public event EventHandler IsPasteEnabledChanged = delegate { };

		readonly IProjectService projectService;
		readonly DSUser loginUser;
		readonly ProjectItemList projectList;
		readonly Clipboard<ProjectItem> clipboard;
		bool copyInProgress;
		bool isLocked;

		public MyProjectsViewModel(StudioContext context,DSUser loginUser) : base(context)
		{
			Assert.NotNull(loginUser, "loginUser");
			this.loginUser = loginUser;
			this.projectList = new ProjectItemList();
			this.clipboard = new Clipboard<ProjectItem>();
			// Paste availability depends on the clipboard count, so any change to its contents
			// raises IsPasteEnabledChanged again.
			this.clipboard.ContentsChanged += (s, e) => NotifyIsPasteEnabledChanged();
			this.projectService = StudioContext.GetService<IProjectService>();
			// Any update to the list on the service side rebuilds the whole collection from the
			// service's current list.
			this.projectService.ProjectListUpdated += (s, e) => SynchronizeWithManager();
			InitProjectList();
		}

		void Copy(ProjectItem project, string newName, Action callback)
		{
			// The new copy is added at the end of the list, not in sorted position. The callback
			// is how Copy() counts finished copies.
			projectService.CopyProject(project.ProjectMetaData, newName, delegate(ProjectMetaData copied) {
				projectList.Projects.Add(CreateProjectItem(copied));
				if (callback != null)
				{
					callback();
				}
			});
		}

		void Delete(ProjectItem project)
		{
			// Without delete permission nothing is sent to the service, and listeners are told
			// through DeleteNotPermitted instead.
			if (!projectService.CanDelete(project.ProjectMetaData, loginUser))
			{
				DeleteNotPermitted(this, new DeleteNotPermittedEventArgs(project));
				return;
			}
			projectService.RemoveProject(project.ProjectMetaData, delegate(string removedPath) {
				// The item is found by its removed path rather than by reference, so an item
				// recreated by a rebuild is still found. If the path is no longer listed, nothing
				// happens.
				ProjectItem cached = projectList.Search(removedPath);
				if (cached != null)
				{
					projectList.Projects.Remove(cached);
				}
			});
		}

		void InitProjectList()
		{
			ProjectMetaData[] projects = projectService.GetProjectList();
			// The order comes from ProjectMetaData's own comparison.
			Array.Sort(projects);
			foreach (ProjectMetaData project in projects)
			{
				projectList.Projects.Add(CreateProjectItem(project));
			}
		}

		ProjectItem CreateProjectItem(ProjectMetaData project)
		{
			ProjectItem item = new ProjectItem(projectList, project);
			// Every item created here sends its renames to the service through this handler.
			item.Renamed += OnProjectItemRenamed;
			return item;
		}

		void OnProjectItemRenamed(object sender, ValueChangedEventArgs<string> e)
		{
			ProjectItem project = (ProjectItem)sender;

			projectService.RenameProject(project.ProjectMetaData, e.NewValue, (ProjectMetaData renamedProject) => {
				// A null result triggers a refresh from the server instead of a local update.
				if (renamedProject == null)
				{
					SynchronizeWithServer();
					return;
				}
				// The item is replaced at the same index, which keeps the list order and gives the
				// new item its own Renamed hook.
				int index = projectList.Projects.IndexOf(project);
				projectList.Projects.RemoveAt(index);
				projectList.Projects.Insert(index, CreateProjectItem(renamedProject));
			});
		}

		string[] NewNames(ProjectItem[] projects)
		{
			List<string> names = new List<string>();
			// Each chosen name is registered before the next one is made, so two clipboard items
			// with the same name still get different new names.
			NamingManager naming = new NamingManager(projectList.Names);
			foreach (ProjectItem item in projects)
			{
				string newName = naming.NewName(item.Name);
				names.Add(newName);
				naming.Register(newName);
			}
			return names.ToArray();
		}

		void NotifyIsPasteEnabledChanged()
		{
			IsPasteEnabledChanged(this, EventArgs.Empty);
		}

		#region public members
		public ProjectItemList ProjectList
		{
			get
			{
				return projectList;
			}
		}

		public bool IsPasteEnabled
		{
			get
			{
				// False while a copy batch is running or while the clipboard is empty.
				return (copyInProgress == false) && (clipboard.Count > 0);
			}
		}

		public bool IsLocked
		{
			get
			{
				return isLocked;
			}
			set
			{
				isLocked = value;
				NotifyPropertyChanged("IsLocked");
			}
		}

		public void Delete(ProjectItem[] projects)
		{
			foreach (ProjectItem project in projects)
			{
				Delete(project);
			}
		}

		public void IntoClipboard(ProjectItem[] projects)
		{
			clipboard.Add(projects);
		}

		public void Copy()
		{
			if (clipboard.Count == 0)
			{
				return;
			}
			// From here until every copy callback has counted down, IsPasteEnabled reports false.
			copyInProgress = true;
			NotifyIsPasteEnabledChanged();
			ProjectItem[] projects = clipboard.Contents;
			string[] names = NewNames(projects);
			// Example: with three items the countdown starts at 3, and AllDone fires after the
			// third callback, turning paste back on.
			CountDownNotifier cn = new CountDownNotifier(projects.Length);
			cn.AllDone += delegate(object s, EventArgs e) {
				copyInProgress = false;
				NotifyIsPasteEnabledChanged();
			};
			for (int i = 0; i < projects.Length; i++)
			{
				Copy(projects[i], names[i], cn.CountDown);
			}
		}

		public void SynchronizeWithServer()
		{
			projectService.RefreshProjectList();
		}

		public void SynchronizeWithManager()
		{
			// Every item is cleared and recreated, so references to old items no longer point into
			// the list.
			projectList.Projects.Clear();
			InitProjectList();
		}
		#endregion
	}

	#region events and dynamic types
	public class DeleteNotPermittedEventArgs : EventArgs
	{
		readonly ProjectItem project;

		public DeleteNotPermittedEventArgs(ProjectItem project)
		{
			this.project = project;
		}

		public ProjectItem Project
		{
			get
			{
				return project;
			}
		}
	}
	#endregion
}
