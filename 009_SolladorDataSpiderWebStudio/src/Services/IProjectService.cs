using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Models.Project;
using System;
using System.IO;
using Sollador.DataSpider.WebStudio.Models.Auth;

namespace Sollador.DataSpider.WebStudio.Services
{
    /// <summary>
    /// Several lookups read the local project list, which the RefreshProjectList overloads reload.
    /// </summary>
    public interface IProjectService : IService
    {
        /// <summary>
        /// Refreshes project list
        /// </summary>
        void RefreshProjectList();
        /// <summary>
        /// Refreshes project list
        /// </summary>
        void RefreshProjectList(Action callback);
        /// <summary>
        /// Clear projects.
        /// </summary>
        void ClearProjectList();
        /// <summary>
        /// Gets a project name with the specified <paramref name="repositoryPath"/> from the local project list
        /// </summary>
        string GetProjectNameFromProjectList(string repositoryPath);
        /// <summary>
        /// Gets the project meta data with the specified <paramref name="repositoryPath"/> from the local project list
        /// </summary>
        /// <returns>The <see cref="ProjectMetaData"/> or null if not found</returns>
        ProjectMetaData GetProjectModel(string repositoryPath);
        /// <summary>
        /// Gets the local project list
        /// </summary>
        ProjectMetaData[] GetProjectList();
        /// <summary>
        /// Gets the server project list
        /// </summary>
        ProjectMetaData[] GetServerProjectList();
        /// <summary>
        /// Creates a new project
        /// </summary>
        /// <param name="projectName">The project name</param>
        /// <param name="shared">A boolean value whether the project will be shared</param>
        /// <param name="acl">The owner, users and groups to be set</param>
        void CreateNewProject(string projectName, bool shared, ProjectACLModel acl, Action<ProjectMetaData> created);
        void GetRecentProjects(Action<string[]> callback);
        void GetVersionHistory(string repositoryPath, Action<ProjectVersionInfo[]> callback);
        /// <summary>
        /// One overload takes the project model; the other takes a path and a flag for whether a
        /// server project exists.
        /// </summary>
        void RemoveProject(ProjectMetaData project, Action<string> callback);
        void RemoveProject(bool hasServerProject, string repositoryPath, Action<string> callback);
        void RenameProject(ProjectMetaData project, string newName, Action<ProjectMetaData> callback);
        void CopyProject(ProjectMetaData project, string newName, Action<ProjectMetaData> callback);
        void GetAccessControlList(string repositoryPath, Action<ProjectACLModel> callback);
        void GetDefaultAccessControlList(string repositoryPath, string owner, Action<ProjectACLModel> callback);
        void UpdateAccessControlList(ProjectACLModel acl, Action<ProjectMetaData> callback);
        /// <summary>
        /// The Sync variant returns the updated metadata directly; UpdateAccessControlList returns
        /// it through a callback.
        /// </summary>
        ProjectMetaData UpdateAccessControlListSync(ProjectACLModel acl);
        void EnableSharing(string repositoryName, ProjectACLModel acl, Action<ProjectMetaData> callback);
        void DisableSharing(string repositoryName, ProjectACLModel acl, Action<ProjectMetaData> callback);
        void GetProjectExistsAsync(string projectName, bool sharedProject, Action<bool> callback);
        void GetShareProjectNames(Action<string[]> callback);
        void GetHomeProjectNames(Action<string[]> callback);
        void GetScriptNamesAsync(string repositoryPath, Action<string[]> callback);
        void Download(string repositoryPath, string version, Action<Stream> callback);
        void GetUploadedProjectInfo(ProjectUploadInfo info, Action callback);
        void SaveUploadedProject(ProjectUploadInfo info, Action callback);
        void UploadLocalOnlyProject(ProjectUploadInfo info, Action callback);
        void UpdateTags(Models.Project.ProjectService.TagArgs args, Action callback);

        /// <summary>
        /// CanDelete and CanDeploy are synchronous checks against the given user.
        /// </summary>
        bool CanDelete(ProjectMetaData project, DSUser user);

        bool CanDeploy(ProjectACLModel acl, DSUser user);

        /// <summary>
        /// ProjectListUpdated is raised without event data.
        /// </summary>
        event EventHandler ProjectListUpdated;
    }
}
