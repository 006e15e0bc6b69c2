/*
 * Fills a wizard page's sharing panel with a project's default access control list when the page
 * opens. The constructor hides the sharing check box and subscribes to Opened. The handler builds
 * a share path from ProjectName and asks IProjectService for the default ACL for the logged-in
 * user. Its callback copies group entries and then user entries into the panel, selects the first
 * one and marks the project shared. Sharing and permissions can then be changed only by root or
 * the ACL owner.
 */
using System.ComponentModel;
using System.Windows;
using Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Property;
using static Sollador.DataSpider.WebStudio.Views.Studio;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Models.Auth;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
	public class SharingProjectPageViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged = delegate { };
		
		private readonly SharingConfigPanelModel sharingConfigPanelModel;
		private readonly SharingProjectPage page;

		public SharingProjectPageViewModel(SharingProjectPage page)
		{
			this.sharingConfigPanelModel = new SharingConfigPanelModel() { SharingCheckBoxVisibility = Visibility.Collapsed };
			page.Opened += Page_Opened;			
		}

		/// <summary>
		/// Must be set before the page opens, because Page_Opened reads it to build the project
		/// path.
		/// </summary>
		public string ProjectName { get; set; }

		public SharingConfigPanelModel SharingConfigPanelModel
		{
			get { return this.sharingConfigPanelModel; }
		}

		public ProjectACLModel Acl
		{
			get { return this.sharingConfigPanelModel.Acl; }
		}

		void Page_Opened(object sender, System.EventArgs e)
		{
			string projectPath = "/share/projects/" + this.ProjectName;
			string userName = StudioContext.LoginUser.Name;

			var projectService = StudioContext.GetService<IProjectService>();
			projectService.GetDefaultAccessControlList(projectPath, userName, (acl) =>
			{
				SharingConfigPanelModel.Acl = acl;
				DSUser user = StudioContext.LoginUser;

				SharingConfigPanelModel.CanChangeSharing = user.IsRoot || user.IsSameUser(acl.Owner);
				// Cleared first so reopening the page does not duplicate entries; groups are added
				// before users, so a group is selected whenever any exist.
				SharingConfigPanelModel.Entries.Clear();
				foreach (ProjectACLModel.Entry entry in acl.Groups)
					SharingConfigPanelModel.Entries.Add(new ACLEntry(entry));
				foreach (ProjectACLModel.Entry entry in acl.Users)
					SharingConfigPanelModel.Entries.Add(new ACLEntry(entry));

				// Requires at least one group or user entry; with none, indexing Entries[0]
				// throws.
				SharingConfigPanelModel.SelectedEntry = SharingConfigPanelModel.Entries[0];
				SharingConfigPanelModel.IsShared = true;
				SharingConfigPanelModel.CanChangePermissions = SharingConfigPanelModel.CanChangeSharing;
			});			
		}
	}
}
