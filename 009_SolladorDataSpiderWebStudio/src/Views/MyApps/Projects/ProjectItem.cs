/*
 * Wraps one ProjectMetaData as a file-list row, exposes its fields for display and turns its
 * stored timestamps into nullable DateTime values. It keeps a reference to the owning
 * ProjectItemList so the duplicate-name check can look for a sibling at the target path.
 */
#region Imports
using System;
using System.Windows;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects;
using Sollador.DataSpider.WebStudio.Views.Controls.Files;
#endregion

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects
{
	public class ProjectItem : FileListItemBase
	{
		readonly ProjectItemList model;
		readonly ProjectMetaData project;

		/// <summary>
		/// Leaves model and project unset, so only the other constructor gives an item whose
		/// project properties can be read.
		/// </summary>
		public ProjectItem() { }

		public ProjectItem(ProjectItemList model, ProjectMetaData project)
		{
			this.model = model;
			this.project = project;
			this.Name = project.Name;
		}

		#region public members
		public string ImageUri
		{
			get
			{
				return "/WebStudio.Studio;component/Images/Project_small.png";
			}
		}

		public string RepositoryPath
		{
			get
			{
				return project.RepositoryPath;
			}
		}

		public string Owner
		{
			get
			{
				return project.Owner;
			}
		}

		public DateTime? Created
		{
			get
			{
				return ToDateTime(project.Created);
			}
		}

		public override DateTime? Modified
		{
			get
			{
				return ToDateTime(project.Modified);
			}
		}

		public DateTime? LocalModified
		{
			get
			{
				return ToDateTime(project.LocalModified);
			}
		}

		public bool IsShared
		{
			get
			{
				return project.IsShared || project.RepositoryPath.StartsWith("/share/projects");
			}
		}

		public override string SystemDescription
		{
			get
			{
				return MyProjectsStrings.ProjectItemSystemDescription;
			}
		}

		public bool IsLocalOnlyProject
		{
			get
			{
				// True only when a local copy exists and no server copy does. ProjectGrid uses
				// this to style the Name cell.
				return !project.HasServerProject && project.HasLocalProject;
			}
		}

		public ProjectMetaData ProjectMetaData
		{
			get
			{
				return project;
			}
		}
		#endregion

		#region protected members
		protected override bool ContainsDuplication(string name)
		{
			// The candidate is a sibling path: this project's parent path joined to name with
			// FilePath.Separator. A match anywhere in the list means the name is already taken.
			string path = new FilePath(RepositoryPath).ParentAbsolutePath + FilePath.Separator + name;
			ProjectItem sibling = model.Search(path);
			return sibling != null;
		}

		#endregion

		#region private members
		static DateTime? ToDateTime(long value)
		{
			// Zero is treated as no timestamp and yields null. Any other value is converted by
			// FromJavaTime.
			if (value == 0)
			{
				return null;
			}
			return DateTimeUtil.FromJavaTime(value);
		}
		#endregion

	}
}
