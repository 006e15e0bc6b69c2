/*
 * Keeps a client-side table of project metadata, keyed by repository path, and keeps it in step
 * with the server's projectManager commands. Each operation builds a Request and posts it sync,
 * async or in parallel. It then reads the first Result and turns any returned project Param into
 * metadata through ToProjectMetaData or ConfigureProjectMetaData, and that metadata adds or
 * replaces the matching table entry. GetProjectList, GetProjectModel and the other lookups only
 * read the table, so they match the server only after RefreshProjectList or a changing call has
 * run its response handler. Synchronous posts run off the dispatcher, and their table changes are
 * sent back to it.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.Framework.Services;

using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Resources;

using Sollador.DataSpider.WebStudio.Models.Communication;
using Auth = Sollador.DataSpider.WebStudio.Models.Auth;

namespace Sollador.DataSpider.WebStudio.Models.Project
{
    /// <summary>
    /// Combines project queries, changes, sharing and ACL handling, download and upload behind
    /// IProjectService. The client table is a cache whose entries are replaced from server
    /// responses.
    /// </summary>
    public class ProjectService : BaseService, IProjectService
    {
        /// <summary>
        /// Fire when the project list is updated on the server side,
        /// with this event handler you can check that wheather the project list is changed or not.
        /// </summary>
        public event EventHandler ProjectListUpdated = 
            delegate { };

        /// <summary>
        /// Used only by the download steps, which read the snapshot file the server creates and
        /// then delete it.
        /// </summary>
        private readonly IFileSystemService fileSystemService;
        /// <summary>
        /// The project cache, keyed by RepositoryPath. Dictionary.Add throws on an existing key, so
        /// the handlers either clear the table first or call Remove before Add when a key may
        /// already exist.
        /// </summary>
        private readonly Dictionary<string, ProjectMetaData> projectTable 
            = new Dictionary<string, ProjectMetaData>();

        public ProjectService(StudioContext studioContext, IFileSystemService fileSystemService)
            : base(studioContext)
        {
            // Both dependencies are checked here, so later calls can use them without null checks.
            Assert.NotNull(studioContext, "StudioContext");
            Assert.NotNull(fileSystemService, "FileSystemService");
            this.fileSystemService = fileSystemService;
        }

        public void RefreshProjectList()
        {
            // Passes a no-op callback so both overloads share one code path.
            RefreshProjectList(() => { });
        }

        public void RefreshProjectList(Action callback)
        {
            // Takes a snapshot of the current entries before the handler clears the table.
            // Existing ProjectMetaData instances are then updated in place rather than replaced,
            // so references held elsewhere still see current values.
            ProjectMetaData[] projects = GetProjectList();

            Request request = Request.CreateCommand("getProjectList").Request;
            StudioContext.PostCommandAsync("projectManager", request,
                response =>
                {
                    // The table is cleared only when the response arrives, so readers keep the old
                    // list until then. Projects the server no longer returns are dropped.
                    ClearProjectList();
                    Result result = response.Results[0];
                    foreach (var param in result.GetParams("project"))
                    {
                        string repositoryPath = param["repositoryPath"];
                        // Matches by repository path against the snapshot. This is a linear scan
                        // for each returned project, so n server projects against m cached ones
                        // cost n times m comparisons.
                        ProjectMetaData project = System.Linq.Enumerable.FirstOrDefault<ProjectMetaData>(projects, item => item.RepositoryPath == repositoryPath);
                        if (project != null)
                        {
                            // Optional attributes missing from the response (hasServerProject,
                            // hasLocalProject, localModified) keep their previous values on the
                            // reused instance, because ConfigureProjectMetaData only sets them
                            // when present.
                            ConfigureProjectMetaData(project, param);
                        }
                        else
                        {
                            project = ToProjectMetaData(param);
                        }
                        // The table is empty at this point, so a repository path that appears
                        // twice in one response makes Add throw.
                        projectTable.Add(project.RepositoryPath, project);
                    }
                    // Subscribers are notified before the caller's callback, so both see the
                    // rebuilt table.
                    ProjectListUpdated(this, EventArgs.Empty);
                    if (callback != null)
                    {
                        callback();
                    }
                }, true, true);
        }

        /// <summary>
        /// Only empties the local cache; no server command is sent and ProjectListUpdated is not
        /// raised.
        /// </summary>
        public void ClearProjectList()
        {
            projectTable.Clear();
        }

        public string GetProjectNameFromProjectList(string repositoryPath)
        {
            // Returns null for an unknown path instead of throwing, as GetProjectModel does.
            if (!projectTable.ContainsKey(repositoryPath))
            {
                return null;
            }
            return projectTable[repositoryPath].Name;
        }

        public ProjectMetaData GetProjectModel(string repositoryPath)
        {
            if (!projectTable.ContainsKey(repositoryPath))
            {
                return null;
            }
            return projectTable[repositoryPath];
        }

        public ProjectMetaData[] GetProjectList()
        {
            // Copies the values into a new array, so callers can't change the table through it.
            // The order follows dictionary enumeration.
            ProjectMetaData[] projects = new ProjectMetaData[projectTable.Count];
            projectTable.Values.CopyTo(projects, 0);
            return projects;
        }

        public ProjectMetaData[] GetServerProjectList()
        {
            List<ProjectMetaData> projects = new List<ProjectMetaData>();
            foreach (ProjectMetaData project in projectTable.Values)
            {
                // Leaves out local-only projects, which are the ones whose HasServerProject flag
                // is false.
                if (project.HasServerProject)
                {
                    projects.Add(project);
                }
            }
            return projects.ToArray();
        }

        public void CreateNewProject(string projectName, bool shared, ProjectACLModel acl, Action<ProjectMetaData> created)
        {
            // SendCreateNewProjectCommand and UpdateAccessControlListSync block on
            // PostCommandSync, so both run on the executor. The table is touched only in the
            // dispatcher callback below.
            ExecutorFactory.Get().BeginInvoke(() =>
            {
                var project = SendCreateNewProjectCommand(projectName, shared);
                if (shared)
                {
                    // The ACL is pushed only for shared projects. The metadata it returns is
                    // discarded, so created receives the project from the create response.
                    UpdateAccessControlListSync(acl);
                }
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    Action refresh = null;
                    // If the path is already cached, the whole list is reloaded, and created runs
                    // only after that reload completes. It still receives the instance from the
                    // create response, not the reloaded table entry.
                    if (projectTable.ContainsKey(project.RepositoryPath))
                    {
                        if (refresh == null)
                        {
                            refresh = () => created(project);
                        }
                        RefreshProjectList(refresh);
                        return;
                    }
                    // For a new path, the project is added directly and listeners are notified
                    // without a server round trip.
                    projectTable.Add(project.RepositoryPath, project);
                    ProjectListUpdated(this, EventArgs.Empty);
                    created(project);
                });
            }, null);
        }

        public void GetRecentProjects(Action<string[]> callback)
        {
            Request request = Request.CreateCommand("getRecentProjects").Request;
            StudioContext.PostCommandAsync("projectManager", request,
                response =>
                {
                    Result result = response.Results[0];
                    var retVal = new List<string>();
                    foreach (var param in result.GetParams("repositoryPath"))
                    {
                        // Each repositoryPath param contributes its text. An empty result gives an
                        // empty array, not null.
                        retVal.Add(param.Text);
                    }
                    if (callback != null)
                    {
                        callback(retVal.ToArray());
                    }
                }, true, true);
        }
        
        public void GetVersionHistory(string repositoryPath, Action<ProjectVersionInfo[]> callback)
        {
            Request request = Request.CreateCommand("getVersionHistory")
                .Param("project")
                    .Attr("repositoryPath", repositoryPath)
                .Request;
            StudioContext.PostCommandAsync("projectManager", request, response =>
            {
                Result result = response.Results[0];
                var retVal = new List<ProjectVersionInfo>();
                foreach (var param in result.GetParams("versionInfo"))
                {
                    List<string> tags = new List<string>();
                    // labels is a comma-separated list with empty items dropped. For example,
                    // "v1,,release" gives the tags v1 and release, and an empty string gives no
                    // tags.
                    foreach (var tag in Parse(param["labels"]))
                    {
                        tags.Add(tag);
                    }
                    
                    // GetParam("comment") is dereferenced directly, so each versionInfo is
                    // expected to carry a comment child.
                    string comment = param.GetParam("comment").Text;
                    // modified is parsed as a long and converted with FromJavaTime, which treats
                    // it as a Java-style epoch timestamp. A non-numeric value makes long.Parse
                    // throw inside the handler.
                    retVal.Add(new ProjectVersionInfo(param["version"], DateTimeUtil.FromJavaTime(long.Parse(param["modified"])), param["modifier"], comment, tags.ToArray()));
                }

                if (callback != null)
                {
                    callback(retVal.ToArray());
                }
            }, true, true);
        }

        public void RemoveProject(ProjectMetaData project, Action<string> callback)
        {
            // Picks the server or local-only removal command from the project's HasServerProject
            // flag.
            this.RemoveProject(project.HasServerProject, project.RepositoryPath, callback);
        }

        public void RemoveProject(bool hasServerProject, string repositoryPath, Action<string> callback)
        {
            // Projects that exist only locally use a separate command, and the caller must pass
            // the matching flag.
            string command = hasServerProject ? "removeProject" : "removeLocalOnlyProject";
            Request request = Request.CreateCommand(command)
                .Param("repositoryPath", repositoryPath).Request;
            StudioContext.PostCommandParallel("projectManager", request, response =>
            {
                Result result = response.Results[0];
                // The cache entry is removed using the path the server reports, not the argument.
                // Dictionary.Remove does nothing if that path isn't cached.
                string removedRepositoryPath = result.GetParam("removed")["repositoryPath"];

                // projectTable カラも対象のプロジェクトを削除
                projectTable.Remove(removedRepositoryPath);

                if (callback != null)
                {
                    callback(removedRepositoryPath);
                }
            }, true, true);
        }

        public void RenameProject(ProjectMetaData project, string newName, Action<ProjectMetaData> callback)
        {
            // A dedicated thread is used because PostCommandSync blocks. The callback receives the
            // renamed project on success and null on any failure.
            var thread = new System.Threading.Thread(() =>
                {
                    try
                    {
                        var request = Request.CreateCommand("renameProject")
                            .Param("rename")
                                .Attr("repositoryPath", project.RepositoryPath)
                                .Attr("newName", newName)
                            .Request;
                        // An exception from the request or from reading the response is caught by
                        // the handlers below.
                        var response = StudioContext.PostCommandSync("projectManager", request, true, true);
                        var result = response.Results[0];

                        System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                            // This runs later on the dispatcher, outside the try, so failures in
                            // the table update do not reach the catch blocks.
                            var newProject = ToProjectMetaData(result.GetParam("project"));
                            // The caller's instance is renamed in place and then moved to its new
                            // key, so references to it stay current. Remove comes first because
                            // the repository path can change with the name.
                            project.Name = newProject.Name;
                            string oldRepositoryPath = project.RepositoryPath;
                            project.RepositoryPath = newProject.RepositoryPath;
                            projectTable.Remove(oldRepositoryPath);
                            projectTable.Add(newProject.RepositoryPath, project);
                            if (callback != null)
                            {
                                callback(project);
                            }
                        });
                    }
                    catch (WebStudioException ex)
                    {
                        // Server-side failures show the rename-specific message with the server
                        // stack trace. Other exceptions fall to the generic dialog below.
                        StudioUiService.ShowErrorDialog(ModelsStrings.ProjectRenameErrorTitle,
                            ModelsStrings.ProjectRenameErrorMessage, ex.ServerStackTrace, null);
                        if (callback != null)
                        {
                            // The failure callbacks run on this worker thread, not on the
                            // dispatcher as the success callback does.
                            callback(null);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        StudioUiService.ShowErrorDialog(ex, null);
                        if (callback != null)
                        {
                            callback(null);
                        }
                    }
                });
            thread.Start();
        }

        public void CopyProject(ProjectMetaData project, string newName, Action<ProjectMetaData> callback)
        {
            // The command is built by hand: a src param carries the source path as an attribute,
            // and newName is a plain valued param.
            Command copyProject = new Command("copyProject");
            copyProject.AddParam(new Param("src")
                .Attr("repositoryPath", project.RepositoryPath));
            copyProject.AddParam(new Param("newName", newName));
            Request request = new Request().Command(copyProject);
                
            StudioContext.PostCommandParallel("projectManager", request, response =>
            {
                Result result = response.Results[0];
                ProjectMetaData retProject = ToProjectMetaData(result.GetParam("project"));
                // Add throws if the returned path is already cached. The copy is expected to have
                // a new repository path.
                projectTable.Add(retProject.RepositoryPath, retProject);

                if (callback != null)
                {
                    callback(retProject);
                }
            }, true, true);
        }


        public void GetAccessControlList(string repositoryPath, Action<ProjectACLModel> callback)
        {
            Request request = Request.CreateCommand("getAccessControlList")
                .Param("project").Attr("repositoryPath", repositoryPath)
                .Request;
            StudioContext.PostCommandAsync("projectManager", request,
                response =>
                {
                    Result result = response.Results[0];
                    Param acl = result.GetParam("acl");
                    // isShared must be "true" or "false" (bool.Parse ignores case). Each mode must
                    // be an integer, or parsing throws inside the handler.
                    var retVal = new ProjectACLModel(acl["repositoryPath"], acl["owner"])
                    {IsShared = bool.Parse(acl["isShared"])};

                    // Users and groups are read as separate lists, each holding an id and an
                    // integer mode bitmask.
                    foreach (var user in acl.GetParams("user"))
                    {
                        retVal.AddUser(user["id"], int.Parse(user["mode"]));
                    }

                    foreach (var group in acl.GetParams("group"))
                    {
                        retVal.AddGroup(group["id"], int.Parse(group["mode"]));
                    }

                    if (callback != null)
                    {
                        callback(retVal);
                    }
                }, true, true);
        }

        public void GetDefaultAccessControlList(string repositoryPath, string owner, Action<ProjectACLModel> callback)
        {
            // No arguments are sent. The server supplies only the default user and group entries,
            // and the path and owner come from the caller.
            Request request = Request.CreateCommand("getDefaultAccessControlList").Request;
            StudioContext.PostCommandAsync("projectManager", request,
                response =>
                {
                    Result result = response.Results[0];
                    Param acl = result.GetParam("acl");
                    // IsShared is forced to true because default ACLs are built for a shared
                    // project.
                    var retVal = new ProjectACLModel(repositoryPath, owner) { IsShared = true };

                    foreach (var user in acl.GetParams("user"))
                    {
                        retVal.AddUser(user["id"], int.Parse(user["mode"]));
                    }

                    foreach (var group in acl.GetParams("group"))
                    {
                        retVal.AddGroup(group["id"], int.Parse(group["mode"]));
                    }

                    if (callback != null)
                    {
                        callback(retVal);
                    }
                }, true, true);
        }

        public void UpdateAccessControlList(ProjectACLModel acl, Action<ProjectMetaData> callback)
        {
            Command updateAclCommand = new Command("updateAccessControlList");
            updateAclCommand.AddParam(ToAclParam(acl));
            Request request = new Request().Command(updateAclCommand);
            StudioContext.PostCommandAsync("projectManager", request,
                response =>
                {
                    Result result = response.Results[0];
                    // Remove then Add replaces the cached entry under the returned path. If that
                    // path wasn't cached, Remove does nothing and the project is simply added.
                    ProjectMetaData project = ToProjectMetaData(result.GetParam("project"));
                    projectTable.Remove(project.RepositoryPath);
                    projectTable.Add(project.RepositoryPath, project);
                    if (callback != null)
                    {
                        callback(project);
                    }
                }, true, true);
        }

        public ProjectMetaData UpdateAccessControlListSync(ProjectACLModel acl)
        {
            Command updateAccessControlListCommand = new Command("updateAccessControlList");
            updateAccessControlListCommand.AddParam(ToAclParam(acl));
            Request request = new Request().Command(updateAccessControlListCommand);
            // Blocking variant used from CreateNewProject's executor. Unlike
            // UpdateAccessControlList, it leaves projectTable unchanged and only returns the
            // server's metadata.
            Response response = StudioContext.PostCommandSync("projectManager", request, true, true);
            Result result = response.Results[0];
            return ToProjectMetaData(result.GetParam("project"));
        }

        public void EnableSharing(string repositoryName, ProjectACLModel acl, Action<ProjectMetaData> callback)
        {
            Command enableSharing = new Command("enableSharing");
            enableSharing.AddParam(new Param("repositoryName", repositoryName));
            enableSharing.AddParam(ToAclParam(acl));
            Request request = new Request().Command(enableSharing);
            StudioContext.PostCommandAsync("projectManager", request,
                response =>
                {
                    Result result = response.Results[0];
                    ProjectMetaData project = ToProjectMetaData(result.GetParam("project"));
                    // The old key comes from the ACL and the new key from the response, so the
                    // entry is re-keyed if the server reports a different repository path after
                    // sharing.
                    projectTable.Remove(acl.RepositoryPath);
                    projectTable.Add(project.RepositoryPath, project);
                    if (callback != null)
                    {
                        callback(project);
                    }
                }, true, true);
        }

        public void DisableSharing(string repositoryName, ProjectACLModel acl, Action<ProjectMetaData> callback)
        {
            Command disableSharing = new Command("disableSharing");
            disableSharing.AddParam(new Param("repositoryName", repositoryName));
            disableSharing.AddParam(ToAclParam(acl));
            Request request = new Request().Command(disableSharing);
            StudioContext.PostCommandAsync("projectManager", request,
                response =>
                {
                    Result result = response.Results[0];
                    ProjectMetaData project = ToProjectMetaData(result.GetParam("project"));
                    // Same re-keying as EnableSharing: remove under the ACL's path, add under the
                    // returned path.
                    projectTable.Remove(acl.RepositoryPath);
                    projectTable.Add(project.RepositoryPath, project);
                    if (callback != null)
                    {
                        callback(project);
                    }
                }, true, true);
        }

        /// <summary>
        /// Check whether the project name and share state combination is unique on the server.
        /// Although the client have the server project list you should always ask the DataSpider Server
        /// because another user may create a project during between when you get the project list and
        /// here.
        /// </summary>
        /// <param name="projectName">The name of the project.</param>
        /// <param name="sharedProject">Whether the project is a shared project.</param>
        /// <param name="callback">Server returns whether such a project exists.</param>
        public void GetProjectExistsAsync(string projectName, bool sharedProject, Action<bool> callback)
        {
            // sharedProject.ToString() sends "True" or "False".
            Request request = Request.CreateCommand("getProjectExists")
                .Param("projectName", projectName)
                .Param("sharedProject", sharedProject.ToString())
                .Request;
            StudioContext.PostCommandAsync("projectManager", request,
                response =>
                {
                    Result result = response.Results[0];
                    // projectExists must parse as a boolean, or bool.Parse throws inside the
                    // handler.
                    bool exists = bool.Parse(result.GetParam("projectExists").Text);
                    if (callback != null)
                    {
                        callback(exists);
                    }
                }, true, true);
        }

        public void GetShareProjectNames(Action<string[]> callback)
        {
            // Home and share lookups differ only in the in parameter. Both go through
            // GetProjectNames.
            Request request = Request.CreateCommand("getProjectNames").Param("in", "share").Request;
            GetProjectNames(request, callback);
        }

        public void GetHomeProjectNames(Action<string[]> callback)
        {
            Request request = Request.CreateCommand("getProjectNames").Param("in", "home").Request;
            GetProjectNames(request, callback);
        }

        /// <summary>
        /// Get script name array from the server.
        /// </summary>
        /// <param name="repositoryPath">the path of target project</param>
        /// <param name="callback">callback with the result</param>
        public void GetScriptNamesAsync(string repositoryPath, Action<string[]> callback)
        {
            Request request = Request.CreateCommand("getScriptNames")
                .Param("repositoryPath", repositoryPath).Request;
            StudioContext.PostCommandAsync("projectManager", request,
                response =>
                {
                    Result result = response.Results[0];
                    var retVal = new List<string>();
                    foreach (var param in result.GetParams("name"))
                    {
                        // Each name param contributes its text. An empty result gives an empty
                        // array.
                        retVal.Add(param.Text);
                    }
                    if (callback != null)
                    {
                        callback(retVal.ToArray());
                    }
                }, true, true);
        }

        /// <summary>
        /// An empty subclass that serves only as the concrete type argument for Continuation.Invoke
        /// in Download.
        /// </summary>
        public class DownloadContinuation : Continuation<DownloadContext>
        {
        }

        /// <summary>
        /// Shared state carried across the download steps. DownloadPath starts unset and is filled
        /// in by the createSnapshot response before the read step uses it.
        /// </summary>
        public class DownloadContext
        {
            public string RepositoryPath { get; set; }

            public string Version { get; set; }

            public string DownloadPath { get; set; }

            public Action<Stream> Callback { get; set; }
        }

        public void Download(string repositoryPath, string version, Action<Stream> callback)
        {
            var ctx = new DownloadContext { RepositoryPath = repositoryPath, Version = version, Callback = callback };
            // Starts the iterator in ExecuteDownload with the context. The caller's callback gets
            // the stream later, not on return from this method.
            Continuation<DownloadContext>.Invoke<DownloadContinuation>(cont => ExecuteDownload(cont), ctx);
        }
        
        private System.Collections.IEnumerator ExecuteDownload(Continuation<DownloadContext> continuation)
        {
            var ctx = continuation.Context;
            // Step one asks the server to build a snapshot of the given project version and report
            // where it was written.
            Request request = Request.CreateCommand("createSnapshot")
                .Param("project")
                    .Attr("repositoryPath", ctx.RepositoryPath)
                    .Attr("version", ctx.Version)
                .Request;
            StudioContext.PostCommandAsync("projectManager", request, response =>
            {
                Result result = response.Results[0];
                ctx.DownloadPath = result.GetParam("download")["path"];
                // DoNext resumes the iterator after the yield below, so OpenRead runs only after
                // DownloadPath has been set.
                continuation.DoNext();
            }, true, true);

            yield return 0;

            // Step two opens the snapshot and passes the stream to the callback. If no callback is
            // set, the stream is skipped but the sequence still moves on to deletion.
            fileSystemService.OpenRead(ctx.DownloadPath, stream =>
            {
                if (ctx.Callback != null)
                {
                    ctx.Callback(stream);
                }
                continuation.DoNext();
            });

            yield return 0;

            // Step three deletes the temporary snapshot only after the read callback has run, so
            // the file is still there while the caller reads it.
            fileSystemService.Delete(ctx.DownloadPath, null);
        }

        public void GetUploadedProjectInfo(ProjectUploadInfo info, Action callback)
        {
            Request request = Request.CreateCommand("getUploadedProjectInfo")
                .Param("serverTmpPath", info.ServerTmpPath)
                .Request;
            StudioContext.PostCommandAsync("projectManager", request, response =>
            {
                Result result = response.Results[0];
                string fileType = result.GetParam("fileType").Text;
                // The file type is matched to the enum by name, ignoring case. An unknown name
                // makes Enum.Parse throw.
                info.ProjectFileType = (ProjectUploadInfo.FileType)Enum.Parse(typeof(ProjectUploadInfo.FileType), fileType, true);
                // projectName is optional in the response, and info.ProjectName is left unchanged
                // when it is absent.
                if (result.GetParam("projectName") != null)
                {
                    info.ProjectName = result.GetParam("projectName").Text;
                }
                if (callback != null)
                {
                    callback();
                }
            }, true, true);
        }

        public void SaveUploadedProject(ProjectUploadInfo info, Action callback)
        {
            // Both upload commands share one builder and differ only in the command name.
            ExecuteUploadCommand("saveUploadedProject", info, callback);
        }

        public void UploadLocalOnlyProject(ProjectUploadInfo info, Action callback)
        {
            ExecuteUploadCommand("uploadLocalOnlyProject", info, callback);
        }

        /// <summary>
        /// Upload command execute sub method.
        /// </summary>
        private void ExecuteUploadCommand(string commandName, ProjectUploadInfo info, Action callback)
        {
            Command uploadCommand = new Command(commandName);
            uploadCommand.AddParam(new Param("serverTmpPath", info.ServerTmpPath));
            uploadCommand.AddParam(new Param("projectName", info.ProjectName));
            uploadCommand.AddParam(new Param("fileType", info.ProjectFileType.ToString()));
            uploadCommand.AddParam(new Param("saveOption", info.ProjectSaveOption.ToString()));
            // Optional settings are sent only when set, so a null OverwritePath, NewName or
            // LocalOnlyProjectRepositoryPath is left out of the command entirely.
            if (info.OverwritePath != null)
            {
                uploadCommand.AddParam(new Param("overwritePath", info.OverwritePath));
            }
            if (info.NewName != null)
            {
                uploadCommand.AddParam(new Param("newName", info.NewName));
            }
            if (info.LocalOnlyProjectRepositoryPath != null)
            {
                uploadCommand.AddParam(new Param("localOnlyProjectRepositoryPath", info.LocalOnlyProjectRepositoryPath));
            }
            Request request = new Request().Command(uploadCommand);
            StudioContext.PostCommandParallel("projectManager", request,
                                              response =>
                                              {
                                                  Result result = response.Results[0];
                                                  // A result without a project param leaves the cache
                                                  // unchanged but still calls the callback.
                                                  if (result.GetParam("project") != null)
                                                  {
                                                      ProjectMetaData project =
                                                          ToProjectMetaData(result.GetParam("project"));
                                                      string repositoryPath = project.RepositoryPath;
                                                      // The ContainsKey check before Remove plus Add makes
                                                      // this a replace-or-insert, so uploading over an
                                                      // existing project does not throw.
                                                      if (projectTable.ContainsKey(repositoryPath))
                                                      {
                                                          projectTable.Remove(repositoryPath);
                                                      }
                                                      projectTable.Add(repositoryPath, project);
                                                  }
                                                  if (callback != null)
                                                  {
                                                      callback();
                                                  }
                                              }, true, true);
        }

        public void UpdateTags(TagArgs args, Action callback)
        {
            Command command = new Command("updateTags").Param("repositoryPath", args.RepositoryPath);
            foreach (var tag in args.Tags)
            {
                // Each tag becomes a version param: Item1 is the version name and Item2 is the
                // tag. For example, AddTag("3", "release") sends name=3 and tag=release.
                command.AddParam(new Param("version")
                    .Attr("name", tag.Item1)
                    .Attr("tag", tag.Item2));
            }
            Request request = new Request().Command(command);
            StudioContext.PostCommandAsync("projectManager", request,
                response =>
                {
                    Result result = response.Results[0];
                    ProjectMetaData project = ToProjectMetaData(result.GetParam("project"));
                    // Replaces the cached entry with the updated metadata the server returns.
                    projectTable.Remove(project.RepositoryPath);
                    projectTable.Add(project.RepositoryPath, project);
                    if (callback != null)
                    {
                        callback();
                    }
                }, true, true);
        }

        /// <summary>
        /// Collects version and tag pairs for UpdateTags. The Tags property returns a fresh array
        /// each time, so callers can't change the internal list.
        /// </summary>
        public class TagArgs
        {
            private readonly string repositoryPath;
            private readonly List<Tuple<string, string>> tagList = new List<Tuple<string, string>>();

            public TagArgs(string repositoryPath)
            {
                this.repositoryPath = repositoryPath;
            }

            public string RepositoryPath
            {
                get { return repositoryPath; }
            }

            public Tuple<string, string>[] Tags
            {
                get { return tagList.ToArray(); }
            }

            public void AddTag(string version, string tag)
            {
                Assert.NotNullNorBlank(version, "version");
                // The version must be non-blank, but the tag is checked only for null, so an empty
                // tag is accepted.
                Assert.NotNull(tag, "tag");
                tagList.Add(Tuple.Create(version, tag));
            }
        }

        /// <summary>
        /// Check whether the user can delete the project or not.
        /// 'User' can delete the 'project' if the project's owner is the 'user' or
        /// the 'user' is the 'root'
        /// </summary>
        /// <param name="project">the target project.</param>
        /// <param name="user">the login user.</param>
        /// <returns>return true, if the 'user' can delete the 'project'</returns>
        public bool CanDelete(ProjectMetaData project, Auth::DSUser user)
        {
            // A project that exists only locally can always be deleted. Otherwise only root or the
            // owner can delete it.
            if (!project.HasServerProject && project.HasLocalProject){
                return true;
            }
            return user.IsRoot || (user.Name == project.Owner);
        }
        
        public bool CanDeploy(ProjectACLModel acl, Auth::DSUser user)
        {
            // Root passes without looking at the ACL.
            if (user.IsRoot)
            {
                return true;
            }
            foreach (var userEntry in acl.Users)
            {
                // Tests bit value 4 of the user's mode. For example, mode 6 (binary 110) gives 6 &
                // 4 = 4, so it passes, while mode 3 gives 0, so it fails.
                if (user.Name == userEntry.Id && ((userEntry.Mode & 4) != 0))
                {
                    return true;
                }
            }
            foreach (var groupEntry in acl.Groups)
            {
                // A group entry counts only if the user belongs to that group, which is a non-null
                // match in user.Groups, and its mode has bit value 4 set.
                var group = Sollador.DataSpider.Framework.Util.ArrayUtil.Find(user.Groups,
                                                                              groupName => groupName == groupEntry.Id);
                if (group != null && ((groupEntry.Mode & 4) != 0))
                {
                    return true;
                }
            }
            // Returns false when no user entry and no group entry grants the bit.
            return false;
        }

        #region static uilities methods.
        /// <summary>
        /// Convert the ProjectMetaData to the 'acl' parameter.
        /// </summary>
        /// <param name="acl">the target project's ACL</param>
        /// <returns>a 'acl' parameter, which can be set as a command line param</returns>
        private static Param ToAclParam(ProjectACLModel acl)
        {
            Param aclParam = new Param("acl");
            // isShared is sent as "True" or "False", which bool.Parse on the reading side accepts.
            aclParam.Attr("repositoryPath", acl.RepositoryPath)
                .Attr("owner", acl.Owner).Attr("isShared", acl.IsShared.ToString());
            // Group entries are written before user entries. Each carries its id and integer mode
            // as text.
            foreach (var group in acl.Groups)
            {
                aclParam.AddParam(new Param("group")
                    .Attr("id", group.Id).Attr("mode", group.Mode.ToString()));
            }
            foreach (var user in acl.Users)
            {
                aclParam.AddParam(new Param("user")
                    .Attr("id", user.Id).Attr("mode", user.Mode.ToString()));
            }
            return aclParam;
        }

        private static readonly char[] Delimiter = {','};

        public static string[] Parse(string names)
        {
            // Splits on commas and drops empty items. For example, "a,,b," gives the two items a
            // and b. A null input throws.
            return names.Split(Delimiter, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Convert the 'project' Param into the ProjectMetaData instance.
        /// </summary>
        /// <param name="projectParam">project 'Param'</param>
        /// <returns>a new project meta data instance.</returns>
        public static ProjectMetaData ToProjectMetaData(Param projectParam)
        {
            // Builds a fresh instance. RefreshProjectList uses ConfigureProjectMetaData directly
            // to update instances it already holds.
            var retProject = new ProjectMetaData();
            ConfigureProjectMetaData(retProject, projectParam);
            return retProject;
        }

        public static void ConfigureProjectMetaData(ProjectMetaData project, Param projectParam)
        {
            // The required attributes are read unconditionally. A missing or malformed created,
            // modified or isShared value makes long.Parse or bool.Parse throw.
            project.Name = projectParam["name"];
            project.RepositoryPath = projectParam["repositoryPath"];
            project.Owner = projectParam["owner"];
            project.Created = long.Parse(projectParam["created"]);
            project.Modified = long.Parse(projectParam["modified"]);
            project.IsShared = bool.Parse(projectParam["isShared"]);
            project.Description = projectParam["description"];
            project.Version = projectParam["version"];
            // The optional flags and localModified are set only when present, so on a reused
            // instance an absent attribute keeps its earlier value.
            if (projectParam.ContainsAttribute("hasServerProject"))
            {
                project.HasServerProject = bool.Parse(projectParam["hasServerProject"]);
            }
            if (projectParam.ContainsAttribute("hasLocalProject"))
            {
                project.HasLocalProject = bool.Parse(projectParam["hasLocalProject"]);
            }
            if (projectParam.ContainsAttribute("localModified"))
            {
                project.LocalModified = long.Parse(projectParam["localModified"]);
            }
        }
        #endregion
        #region private methods

        /// <summary>
        /// Internal methods for sending 'createNewProject' command.
        /// CreateNewProject(string, bool, ProjectACLModel, Action<ProjectMetaData>)
        /// </summary>
        /// <param name="projectName">the new project name.</param>
        /// <param name="shared">whether the project should be created as a shared project.</param>
        /// <returns>a new ProjectMetadata instance that the command returns.</returns>
        private ProjectMetaData SendCreateNewProjectCommand(string projectName, bool shared)
        {
            Request request = Request.CreateCommand("createNewProject")
                .Param("project")
                    .Attr("name", projectName)
                    .Attr("shared", shared.ToString()).Request;
            // Blocks until the server replies, which is why CreateNewProject calls it from the
            // executor rather than the dispatcher.
            Response response = StudioContext.PostCommandSync("projectManager", request, true, true);
            Result result = response.Results[0];
            return ToProjectMetaData(result.GetParam("project"));
        }

        /// <summary>
        /// Shared handler for the home and share name lookups. It collects each name param's text
        /// into an array, which is empty when there are no names.
        /// </summary>
        private void GetProjectNames(Request request, Action<string[]> callback)
        {
            StudioContext.PostCommandAsync("projectManager", request,
                response =>
                {
                    Result result = response.Results[0];
                    var retVal = new List<string>();
                    foreach (var param in result.GetParams("name"))
                    {
                        retVal.Add(param.Text);
                    }
                    if (callback != null)
                    {
                        callback(retVal.ToArray());
                    }
                }, true, true);
        }
        #endregion
    }
}
