/*
 * Sends project and workspace commands to the server's "projectManager" and "designerService"
 * endpoints and keeps the client's ProjectModel tree in step with the replies. Most operations
 * come as an Async method and a Sync method. The Async method runs the work on a new Thread, an
 * executor or StudioContext.PostCommandAsync, and the Sync method blocks on PostCommandSync. Model
 * changes and callbacks are usually posted back through Deployment.Current.Dispatcher.BeginInvoke.
 * Replies with "project", "folder" and "script" params either rebuild the tree from scratch
 * (ToFolderModels, ToScriptContainers, AddProjectChildItem) or merge into the existing models
 * (ConfigureProjectFolderModels, ConfigureProjectScriptContainers). Saving sends folder info and
 * the custom logic definition, then each script, then the script index list, in that order, and
 * Commit chains update, refresh, confirmation, commit and a second refresh through nested
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Services;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Resources.Designer.Services;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using System.Windows;
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Workspace
{
	/// <summary>
	/// Manages workspace.
	/// </summary>
	public class WorkspaceService : DesignerBaseService, IWorkspaceService
	{
		/// <summary>
		/// Used for the project's version history and for refreshing the project list after a
		/// rename.
		/// </summary>
		readonly IProjectService projectService;
		/// <summary>
		/// Loads, opens, saves and restores single scripts; every per-script server call in this
		/// class goes through it.
		/// </summary>
		readonly IScriptService scriptService;
		readonly IContextService contextService;

        /// <summary>
        /// Each dependency is checked with Assert.NotNull before any field is assigned.
        /// </summary>
        public WorkspaceService(DesignerContext context, IProjectService projectService, IScriptService scriptService, IContextService contextService)
            : base(context)
        {
            Assert.NotNull(projectService, "ProjectService");
			Assert.NotNull(scriptService, "ScriptService");
			Assert.NotNull(contextService, "ContextService");
			this.projectService = projectService;
			this.scriptService = scriptService;
			this.contextService = contextService;
		}

		/// <summary>
		/// Refreshes without forcing an update: forceUpdate is passed as false.
		/// </summary>
		public void RefreshProjectAsync(ProjectModel project, Action<Exception> callback = null)
		{
			RefreshProjectAsync(project, false, callback);
		}
		
		/// <summary>
		/// Reloads the whole project from the server and rebuilds its folders and scripts. Status
		/// is Loading until the reply has been applied. The callback, when given, always runs on
		/// the dispatcher and receives null on success or the caught exception.
		/// </summary>
		public void RefreshProjectAsync(ProjectModel project, bool forceUpdate, Action<Exception> callback = null)
		{
			// Set on the calling thread before the background work starts, so the Loading state is
			// visible at once. The success path and the failure path both later set it back to
			// Loaded on the dispatcher.
			project.Status = ProjectStatus.Loading;
            ExecutorFactory.Get().BeginInvoke(delegate()
            {
                try
                {
                    // Builds a loadProject command with a "load" param carrying the repository
                    // path and forceUpdate as bool.ToString text, "True" or "False".
                    Request request = Request.CreateCommand("loadProject")
                        .Param("load")
                        .Attr("repositoryPath", project.RepositoryPath)
                        .Attr("forceUpdate", forceUpdate.ToString())
                        .Request;

                    // Blocks this executor thread until the server replies; only the first result
                    // of the response is read.
                    Response response = StudioContext.PostCommandSync("projectManager", request, true, true);
                    Result result = response.Results[0];
                    Param projectParam = result.GetParam("project");
                    // An existing expression is replaced only when the reply carries a non-empty
                    // customLogicDefinitions attribute. An absent or empty value leaves the
                    // model's previous expression as it was.
                    if (projectParam.ContainsAttribute("customLogicDefinitions") && !string.IsNullOrEmpty(projectParam["customLogicDefinitions"])) {
                        project.CustomLogicDefinitionsExpression = projectParam["customLogicDefinitions"];
                    }

                    // Clears and rebuilds every script and folder, then deserializes each script's
                    // content. This runs on the executor thread, not the dispatcher.
                    ConfigureProjectModel_RefreshChildren(project, result);

                    // The scan stops at the first conflicting script. If any script conflicts, the
                    // project's version history is fetched and its last entry is kept. With three
                    // entries, for example, versionInfos[2] becomes ConflictVersionInfo.
                    bool conflicting = false;
                    foreach (ScriptModel scr in project.Scripts)
                    {
                        if (scr.IsConflicting)
                        {
                            conflicting = true;
                            break;
                        }
                    }

                    if (conflicting) {
                        projectService.GetVersionHistory(project.RepositoryPath, versionInfos => {
                            if (versionInfos != null && versionInfos.Length > 0) {
                                project.ConflictVersionInfo = versionInfos[versionInfos.Length-1];
                            }
                        });
                    }

                    // IsModified is cleared only after the children have been rebuilt. The rebuild
                    // sets Loaded before the callback runs, so the callback sees a loaded,
                    // unmodified project.
                    Deployment.Current.Dispatcher.BeginInvoke(delegate()
                    {
                        project.IsModified = false;
                        project.Status = ProjectStatus.Loaded;

                        if (callback != null)
                        {
                            callback(null);
                        }
                    });
                }
                catch (Exception e)
                {
                    // A failed load still leaves the project in the Loaded status rather than in a
                    // separate error status.
                    Deployment.Current.Dispatcher.BeginInvoke(delegate()
                    {
                        project.Status = ProjectStatus.Loaded;
                    });

                    // With a callback, the exception is handed to it on the dispatcher. Without
                    // one, it is rethrown from the delegate running on the executor.
                    if (callback != null)
                    {
                        Deployment.Current.Dispatcher.BeginInvoke(
                            delegate()
                            {
                                callback(e);
                            });
                    }
                    else
                    {
                        throw;
                    }
                }
            });
		}

		/// <summary>
		/// Asks the server to update the project and turns the first result into an UpdateResult.
		/// The result holds the conflict status, local and remote project snapshots, and either the
		/// conflicting scripts or the project conflict details. The callback runs inside the
		/// PostCommandAsync response delegate.
		/// </summary>
		public void UpdateProjectAsync(ProjectModel project, Action<UpdateResult> callback)
		{
			Command command = new Command("updateProject");
			command.AddParam(new Param("repositoryPath", project.RepositoryPath));

			Request request = new Request().Command(command);
			StudioContext.PostCommandAsync(
				"projectManager",
				request,
				delegate(Response response)
				{
					UpdateResult updateResult = new UpdateResult();

					Result result = response.Results[0];
					Param statusParam = result.GetParam("status");
					
					// ToUpdateStatus throws InvalidOperationException for any status text other
					// than the three it knows, so an unexpected reply ends the handler before the
					// callback is reached.
					ConflictStatus conflictStatus = ToUpdateStatus(statusParam.Text);
					updateResult.ConflictStatus = conflictStatus;

					// Both snapshots are new ProjectModel instances built by
					// ToConflictingProjectModel, separate from the caller's project.
					Param localProjectParam = result.GetParam("localProject");
					updateResult.LocalProject = ToConflictingProjectModel(localProjectParam);

					Param remoteProjectParam = result.GetParam("remoteProject");
					updateResult.RemoteProject = ToConflictingProjectModel(remoteProjectParam);

					// Only for scriptConflict: each "conflictScript" param becomes a minimal
					// ScriptModel that carries just its id and name, enough for listing names in a
					// dialog.
					if (conflictStatus == ConflictStatus.ScriptsConflict)
					{
						foreach (Param scriptParam in result.GetParams("conflictScript"))
						{
							ScriptModel scriptModel = new ScriptModel(DesignerContext, scriptParam["id"])
							{
								Name = scriptParam["name"],
							};

							updateResult.AddConflictScript(scriptModel);
						}
					}

					// Only for projectConflict: the labels are split by ProjectService.Parse, and
					// "modified" and "localModified" are parsed with long.Parse as Java time
					// values. A missing or non-numeric value throws FormatException or
					// ArgumentNullException inside the handler.
					if (conflictStatus == ConflictStatus.ProjectConflict)
					{
						Param conflictInfoParam = result.GetParam("conflictInfo");

						List<string> labelList = new List<string>();
						foreach (string label in ProjectService.Parse(conflictInfoParam["labels"]))
						{
							labelList.Add(label);
						}

						// The comment is a child param whose text is used, not an attribute,
						// unlike version and modifier.
						Param commentParam = conflictInfoParam.GetParam("comment");
						string comment = commentParam.Text;

						var remoteconflictInfo = new ConflictInfo(conflictInfoParam["version"],
							DateTimeUtil.FromJavaTime(long.Parse(conflictInfoParam["modified"])),
							conflictInfoParam["modifier"],
							comment,
							labelList.ToArray(),
							DateTimeUtil.FromJavaTime(long.Parse(conflictInfoParam["localModified"])));
						updateResult.ConflictInfo = remoteconflictInfo;
					}

					if (callback != null)
					{
						callback(updateResult);
					}
				},
				true,
				true);
		}

		/// <summary>
		/// Reads the project's current conflict state with getProjectConflictState and fills an
		/// UpdateResult the same way UpdateProjectAsync does. "conflictScript" entries are not
		/// read, so no conflict scripts are added even for a scriptConflict status.
		/// </summary>
		public void RefreshProjectConflictStateAsync(ProjectModel project, Action<UpdateResult> callback) {
			Command command = new Command("getProjectConflictState");
			command.AddParam(new Param("repositoryPath", project.RepositoryPath));

			Request request = new Request().Command(command);
			StudioContext.PostCommandAsync(
				"projectManager",
				request,
				delegate(Response response) {
					UpdateResult updateResult = new UpdateResult();

					Result result = response.Results[0];
					Param statusParam = result.GetParam("status");
					
					// The same status mapping applies, so an unknown status string throws here as
					// well.
					ConflictStatus conflictStatus = ToUpdateStatus(statusParam.Text);
					updateResult.ConflictStatus = conflictStatus;

					Param localProjectParam = result.GetParam("localProject");
					updateResult.LocalProject = ToConflictingProjectModel(localProjectParam);

					Param remoteProjectParam = result.GetParam("remoteProject");
					updateResult.RemoteProject = ToConflictingProjectModel(remoteProjectParam);

					if (conflictStatus == ConflictStatus.ProjectConflict)
					{
						Param conflictInfoParam = result.GetParam("conflictInfo");

						List<string> labelList = new List<string>();
						foreach (string label in ProjectService.Parse(conflictInfoParam["labels"]))
						{
							labelList.Add(label);
						}

						Param commentParam = conflictInfoParam.GetParam("comment");
						string comment = commentParam.Text;

						var remoteconflictInfo = new ConflictInfo(conflictInfoParam["version"],
							DateTimeUtil.FromJavaTime(long.Parse(conflictInfoParam["modified"])),
							conflictInfoParam["modifier"],
							comment,
							labelList.ToArray(),
							DateTimeUtil.FromJavaTime(long.Parse(conflictInfoParam["localModified"])));
						updateResult.ConflictInfo = remoteconflictInfo;
					}

					if (callback != null)
					{
						callback(updateResult);
					}
				},
				true,
				true);
		}

		/// <summary>
		/// Saves the project in one of two ways. With team development enabled, only the local save
		/// runs. Otherwise the local save is followed by a forced commit on a dedicated thread.
		/// </summary>
		public void SaveProjectAsync(ProjectModel project, bool teamDevelopmentEnabled, Action<Exception> finished = null)
		{
			if (teamDevelopmentEnabled) {
				// The delegate passed down forwards the outcome to finished when one is given, and
				// otherwise shows an ErrorDialog.
				SaveProjectLocalAsync(project, delegate(Exception e) {
					if (finished == null) {
						var dialog = new ErrorDialog(e);
						dialog.ShowError();
					} else {
						finished(e);
					}
				});
			} else {
				// The forced commit starts only after SaveProjectLocalSync has returned without
				// throwing. An exception from either step skips the success callback and goes to
				// finished or to an ErrorDialog on the dispatcher.
				Thread thread = new Thread(delegate () {
					try {
						SaveProjectLocalSync(project);
						ForceCommitProjectSync(project);
						Deployment.Current.Dispatcher.BeginInvoke(delegate() {
							if (finished != null) {
								finished(null);
							}
						});
					} catch (Exception e) {
						Deployment.Current.Dispatcher.BeginInvoke(delegate() {
							if (finished == null) {
								ErrorDialog dialog = new ErrorDialog(e);
								dialog.ShowError();
							} else {
								finished(e);
							}
						});
					}
				});

				thread.Start();
			}
		}

		/// <summary>
		/// Runs SaveProjectLocalSync on a new thread. On success, finished receives null on the
		/// dispatcher, but only when finished is set. On failure, the exception goes to finished
		/// or, when there is none, to an ErrorDialog.
		/// </summary>
		public void SaveProjectLocalAsync(ProjectModel project, System.Action<Exception> finished = null)
		{
			Thread thread = new Thread(
				delegate() {
					try {
						SaveProjectLocalSync(project);
						if (finished != null)
						{
							Deployment.Current.Dispatcher.BeginInvoke(delegate()
							{
								finished(null);
							});
						}
					}
					catch (Exception e) {
						Deployment.Current.Dispatcher.BeginInvoke(
							delegate() {
								if (finished == null) {
									ErrorDialog dialog = new ErrorDialog(e);
									dialog.ShowError();
								}
								else {
									finished(e);
								}
							});
					}
				});
			
			thread.Start();
		}

		/// <summary>
		/// Pushes the whole project to the server in three stages. The first request carries folder
		/// info and the custom logic definition. Next, each script is saved through scriptService.
		/// The second request carries the script index list and the specification fields. Every
		/// call is synchronous, and every caller in this class runs this method on a worker thread.
		/// </summary>
		public void SaveProjectLocalSync(ProjectModel project)
		{
			// 保存フォルダ情報
			Request request = new Request();
			{
				// One "folderInfo" param per folder, with name, path and the two timestamps as
				// Java time text. With no folders, the command still goes out carrying only
				// repositoryPath.
				Command folderInfoCommand = new Command("saveFolderInfo");
				folderInfoCommand.AddParam(new Param("repositoryPath", project.RepositoryPath));

				foreach (FolderModel folder in project.Folders)
				{
					Param folderParam = new Param("folderInfo");
					folderParam.AddParam(new Param("name", folder.Name));
					folderParam.AddParam(new Param("path", folder.Path));
					folderParam.AddParam(new Param("created", DateTimeUtil.ToJavaTime(folder.Created).ToString()));
					folderParam.AddParam(new Param("lastUpdated", DateTimeUtil.ToJavaTime(folder.LastUpdated).ToString()));
					folderInfoCommand.AddParam(folderParam);
				}

				request.AddCommand(folderInfoCommand);

                // Travels in the same request as the folder info, so both are posted in one round
                // trip.
                Command customLogicCommand = new Command("saveCustomLogicDefinition");
                customLogicCommand.AddParam(new Param("repositoryPath", project.RepositoryPath));
                customLogicCommand.AddParam(new Param("customLogicDefinition", project.CustomLogicDefinitionsExpression));

                request.AddCommand(customLogicCommand);

				StudioContext.PostCommandSync("projectManager", request, true, true);
			}

			// 保存管理対象のスクリプトごとに
			foreach (ScriptModel script in project.Scripts)
			{
				// Scripts are saved one at a time between the two batched requests.
				scriptService.SaveScript(script, false);
			}

			// INDEX情報を保存
			request = new Request();
			{
				// Records every script's id, name and Index as text, which is how the server
				// learns the script order.
				Command command = new Command("saveScriptInfo");
				command.AddParam(new Param("repositoryPath", project.RepositoryPath));

				foreach (ScriptModel script in project.Scripts)
				{
					Param scriptParam = new Param("ScriptInfo");
					scriptParam.AddParam(new Param("id", script.ID));
					scriptParam.AddParam(new Param("name", script.Name));
					scriptParam.AddParam(new Param("index", script.Index.ToString()));

					command.AddParam(scriptParam);
				}

				request.AddCommand(command);
            }

            // Specificationに関する情報を保存
            {
                // Added to the same request as saveScriptInfo, which makes storeProject the second
                // command; its result is therefore read at Results[1].
                Command storeProjectCommand = new Command("storeProject");
                storeProjectCommand.AddParam(new Param("repositoryPath", project.RepositoryPath));
                storeProjectCommand.AddParam(new Param("specCompanyName", project.SpecCompanyName));
                storeProjectCommand.AddParam(new Param("specProjectName", project.SpecProjectName));
                storeProjectCommand.AddParam(new Param("specAuthorName", project.SpecAuthorName));
                request.AddCommand(storeProjectCommand);

                Response response = StudioContext.PostCommandSync("projectManager", request, true, true);

                // Results[0] belongs to saveScriptInfo. The model is reconfigured only when a
                // second result exists and carries a "project" param.
                Result result = response.Results[1];
                if (result != null && result.GetParam("project") != null)
                {
                    // The model is changed through the dispatcher because this method runs on a
                    // worker thread. IsModified is cleared only after ConfigureProjectModel has
                    // merged the server's view.
                    Deployment.Current.Dispatcher.BeginInvoke(delegate()
                    {
                        ConfigureProjectModel(project, result);
                        project.IsModified = false;
                    });
                }
            }
		}

		/// <summary>
		/// Runs CreateProjectBackupSync on a new thread, with the same callback and error-dialog
		/// handling as SaveProjectLocalAsync.
		/// </summary>
		public void CreateProjectBackupAsync(ProjectModel project, System.Action<Exception> finished = null)
		{
			Thread thread = new Thread(
				delegate() {
					try {
						CreateProjectBackupSync(project);
						if (finished != null)
						{
							Deployment.Current.Dispatcher.BeginInvoke(delegate()
							{
								finished(null);
							});
						}
					}
					catch (Exception e) {
						Deployment.Current.Dispatcher.BeginInvoke(
							delegate() {
								if (finished == null) {
									ErrorDialog dialog = new ErrorDialog(e);
									dialog.ShowError();
								}
								else {
									finished(e);
								}
							});
					}
				});
			
			thread.Start();
		}

		/// <summary>
		/// Performs the same three stages as SaveProjectLocalSync. The second request ends with
		/// createProjectBackup instead of storeProject, and the project's modified flag is kept as
		/// it was.
		/// </summary>
		public void CreateProjectBackupSync(ProjectModel project)
		{
            // Captured before any request is sent. A project that had unsaved changes stays
            // modified after the backup, and one that had none is explicitly set back to
            // unmodified.
            var modified = project.IsModified;
			// 保存フォルダ情報
			Request request = new Request();
			{

				Command folderInfoCommand = new Command("saveFolderInfo");
				folderInfoCommand.AddParam(new Param("repositoryPath", project.RepositoryPath));

				foreach (FolderModel folder in project.Folders)
				{
					Param folderParam = new Param("folderInfo");
					folderParam.AddParam(new Param("name", folder.Name));
					folderParam.AddParam(new Param("path", folder.Path));
					folderParam.AddParam(new Param("created", DateTimeUtil.ToJavaTime(folder.Created).ToString()));
					folderParam.AddParam(new Param("lastUpdated", DateTimeUtil.ToJavaTime(folder.LastUpdated).ToString()));
					folderInfoCommand.AddParam(folderParam);
				}

				request.AddCommand(folderInfoCommand);

                Command customLogicCommand = new Command("saveCustomLogicDefinition");
                customLogicCommand.AddParam(new Param("repositoryPath", project.RepositoryPath));
                customLogicCommand.AddParam(new Param("customLogicDefinition", project.CustomLogicDefinitionsExpression));

                request.AddCommand(customLogicCommand);

				StudioContext.PostCommandSync("projectManager", request, true, true);
			}

			// 保存管理対象のスクリプトごとに
			foreach (ScriptModel script in project.Scripts)
			{
				scriptService.SaveScript(script, false);
			}

			// INDEX情報を保存
			request = new Request();
			{
				Command command = new Command("saveScriptInfo");
				command.AddParam(new Param("repositoryPath", project.RepositoryPath));

				foreach (ScriptModel script in project.Scripts)
				{
					Param scriptParam = new Param("ScriptInfo");
					scriptParam.AddParam(new Param("id", script.ID));
					scriptParam.AddParam(new Param("name", script.Name));
					scriptParam.AddParam(new Param("index", script.Index.ToString()));

					command.AddParam(scriptParam);
				}

				request.AddCommand(command);

                // createProjectBackup is the second command in the request, so its reply is
                // Results[1], as in SaveProjectLocalSync.
                Command backupCommand = new Command("createProjectBackup");
                backupCommand.AddParam(new Param("repositoryPath", project.RepositoryPath));

                request.AddCommand(backupCommand);

                Response response = StudioContext.PostCommandSync("projectManager", request, true, true);

                Result result = response.Results[1];
                if (result != null && result.GetParam("project") != null)
                {
                    Deployment.Current.Dispatcher.BeginInvoke(delegate()
                    {
                        ConfigureProjectModel(project, result);
                        if (!modified) {
                            project.IsModified = false;
                        }
                    });
                }
			}
		}

		/// <summary>
		/// On a new thread, first pushes the current folders, scripts and index list to the server,
		/// then creates and loads the new script. A loaded script is appended to the project,
		/// opened and marked modified. created runs on the dispatcher and receives null when the
		/// load returned nothing.
		/// </summary>
		public void CreateNewScriptAsync(ProjectModel project, string scriptName, bool usePSP, Action<ScriptModel> created)
		{
			Thread thread = new Thread(() =>
			                           	{
			                           		UpdateServerCacheSync(project);
											ScriptModel script = CreateNewScriptSync(project, scriptName, usePSP);
											if (script != null) {
                                                project.Scripts.Add(script);
                                                scriptService.OpenScriptSync(script);
                                                script.IsModified = true;
											}
			                           		if (created != null)
			                           		{
					                            Deployment.Current.Dispatcher.BeginInvoke(delegate()
					                            {
			                           				created(script);
					                            });
			                           		}
			                           	});

			thread.Start();
		}

		/// <summary>
		/// Asks designerService to create the script, with usePSP sent as "True" or "False", then
		/// loads it back by name. The return value is whatever scriptService.LoadScript returns,
		/// possibly null.
		/// </summary>
		public ScriptModel CreateNewScriptSync(ProjectModel project, string scriptName, bool usePSP)
		{
			Request request = Request.CreateCommand("createNewScript")
				.Param("project")
				.Attr("repositoryPath", project.RepositoryPath)
				.Param("script")
				.Attr("name", scriptName)
				.Attr("usePSP", usePSP.ToString())
				.Request;

			StudioContext.PostCommandSync("designerService", request, true, true);
			ScriptModel script = scriptService.LoadScript(scriptName, project);
			return script;
		}

		/// <summary>
		/// Fire-and-forget: the index list is sent on a new thread, and the caller is not notified
		/// when it finishes.
		/// </summary>
		public void SaveScriptInfoAsync(ProjectModel project)
		{
			Thread thread = new Thread(() => 
			{
				SaveScriptInfoSync(project);
			});

			thread.Start();
		}

		/// <summary>
		/// Sends only the saveScriptInfo list (id, name and index per script), without folders,
		/// script contents or the custom logic definition.
		/// </summary>
		void SaveScriptInfoSync(ProjectModel project)
		{
			Command command = new Command("saveScriptInfo");

			command.AddParam(new Param("repositoryPath", project.RepositoryPath));

			foreach (ScriptModel script in project.Scripts)
			{
				Param scriptParam = new Param("ScriptInfo");
				scriptParam.AddParam(new Param("id", script.ID));
				scriptParam.AddParam(new Param("name", script.Name));
				scriptParam.AddParam(new Param("index", script.Index.ToString()));

				command.AddParam(scriptParam);
			}

			Request request = new Request().Command(command);
			StudioContext.PostCommandSync(
				"projectManager",
				request,
				true,
				true);
		}

		/// <summary>
		/// finished, when given, runs on the dispatcher only after UpdateServerCacheSync has
		/// returned. The dispatcher call is queued even when finished is null.
		/// </summary>
		public void UpdateServerCacheAsync(ProjectModel project, Action finished = null)
		{
			Thread thread = new Thread(delegate() {
				UpdateServerCacheSync(project);
				Deployment.Current.Dispatcher.BeginInvoke(delegate() {
					if (finished != null) {
						finished();
					}
				});
			});
			thread.Start();
		}

		/// <summary>
		/// Pushes folder info, the custom logic definition, every script and the index list to the
		/// server, the same stages as SaveProjectLocalSync without storeProject. The replies are
		/// not read and the local model is not changed. Create and copy operations call it first,
		/// so those commands run against the client's current content.
		/// </summary>
		public void UpdateServerCacheSync(ProjectModel project)
		{
			Request request = new Request();
			{
				Command folderInfoCommand = new Command("saveFolderInfo");
				folderInfoCommand.AddParam(new Param("repositoryPath", project.RepositoryPath));
				
				foreach (FolderModel folder in project.Folders)
				{
					Param folderParam = new Param("folderInfo");
					folderParam.AddParam(new Param("name", folder.Name));
					folderParam.AddParam(new Param("path", folder.Path));
					folderParam.AddParam(new Param("created", DateTimeUtil.ToJavaTime(folder.Created).ToString()));
					folderParam.AddParam(new Param("lastUpdated", DateTimeUtil.ToJavaTime(folder.LastUpdated).ToString()));
					folderInfoCommand.AddParam(folderParam);
				}
				
				request.AddCommand(folderInfoCommand);

                Command customLogicCommand = new Command("saveCustomLogicDefinition");
                customLogicCommand.AddParam(new Param("repositoryPath", project.RepositoryPath));
                customLogicCommand.AddParam(new Param("customLogicDefinition", project.CustomLogicDefinitionsExpression));

                request.AddCommand(customLogicCommand);

				StudioContext.PostCommandSync("projectManager", request, true, true);

				// 保存管理対象のスクリプトごとに
				foreach (ScriptModel script in project.Scripts)
				{
					scriptService.SaveScript(script, false);
				}

				// INDEX情報を保存
				request = new Request();

				Command command = new Command("saveScriptInfo");
			 	command.AddParam(new Param("repositoryPath", project.RepositoryPath));
			
				foreach (ScriptModel script in project.Scripts)
				{
					Param scriptParam = new Param("ScriptInfo");
					scriptParam.AddParam(new Param("id", script.ID));
					scriptParam.AddParam(new Param("name", script.Name));
					scriptParam.AddParam(new Param("index", script.Index.ToString()));
			
					command.AddParam(scriptParam);
				}
			
				request.AddCommand(command);
				StudioContext.PostCommandSync("projectManager", request, true, true);
			}
		}

		/// <summary>
		/// Renames the open project on a worker thread. On success, the server's project metadata
		/// replaces the name and repository path, the project is marked committed and the project
		/// list is refreshed. The callback receives the project, or null after either kind of
		/// failure.
		/// </summary>
		public void RenameOpenedProjectAsync(ProjectModel project, string newName, Action<ProjectModel> callback)
		{
			Thread thread = new Thread(
				() =>
					{
						try
						{
                            // Captured before the rename. IsModified is set back to false only
                            // when it was false to begin with; otherwise it is left as the
                            // property updates below leave it.
                            var modified = project.IsModified;
							Request request = Request.CreateCommand("renameOpenedProject")
								.Param("rename")
								.Attr("repositoryPath", project.RepositoryPath)
								.Attr("newName", newName)
								.Request;
							
							Response response = StudioContext.PostCommandSync("projectManager", request, true, true);
							Result result = response.Results[0];

							Deployment.Current.Dispatcher.BeginInvoke(
								delegate()
									{
										// Runs on the dispatcher because it changes bound model
										// properties and refreshes the project list.
										ProjectMetaData projectMetaData = ProjectService.ToProjectMetaData(result.GetParam("project"));
										project.Name = projectMetaData.Name;
										project.RepositoryPath = projectMetaData.RepositoryPath;
										project.IsNotCommitted = false;
                                        if (!modified) {
                                            project.IsModified = modified;
                                        }

										// update ConnectedProjectList item
										projectService.RefreshProjectList();

										if (callback != null)
										{
											callback(project);
										}
									});
						}
						catch (WebStudioException e)
						{
							// A WebStudioException is shown in a localized rename-failure dialog
							// with the server stack trace. Any other exception is shown through
							// the generic error dialog.
							Deployment.Current.Dispatcher.BeginInvoke(
								delegate()
									{
										StudioUiService.ShowErrorDialog(
											ServicesStrings.WorkspaceServiceErrorDialogTitle,
											ServicesStrings.WorkspaceServiceFailedRenameMessage,
											e.ServerStackTrace,
											null);

										if (callback != null)
										{
											callback(null);
										}
									});
						}
						catch (Exception e)
						{
							Deployment.Current.Dispatcher.BeginInvoke(
								delegate()
								{
									StudioUiService.ShowErrorDialog(e, null);

									if (callback != null)
									{
										callback(null);
									}
								});
						}
					});

			thread.Start();
		}

		/// <summary>
		/// Posts clearLocalProject and passes the raw Response straight to finished. finished is
		/// invoked without a null check, so it must be supplied.
		/// </summary>
		public void ClearServerCacheAsync(ProjectModel project, Action<Response> finished)
		{
            Command command = new Command("clearLocalProject");
            command.AddParam(new Param("repositoryPath", project.RepositoryPath));

            Request request = new Request().Command(command);
            StudioContext.PostCommandAsync(
                "projectManager",
                request,
                delegate(Response res)
                {
                    finished(res);
                },
                false,
                false);
		}

		/// <summary>
		/// Builds the full path from the parent. A null parent means the project root: parent "a/b"
		/// with name "c" gives "a/b/c", and no parent gives "c".
		/// </summary>
		public void CreateNewFolderAsync(ProjectModel project, FolderModel parentFolder, string newFolderName, Action<FolderModel> callback)
		{
			string newFolderPath = parentFolder == null ? newFolderName : parentFolder.Path + '/' + newFolderName;
			CreateNewFolderAsync(project, newFolderPath, callback);
		}

		/// <summary>
		/// The server command runs on a worker thread. Adding the folder to the project and
		/// invoking the callback happen on the dispatcher, and callback must not be null.
		/// </summary>
		public void CreateNewFolderAsync(ProjectModel project, string newFolderPath, Action<FolderModel> callback)
		{
			Thread thread = new Thread(() =>
				{
					FolderModel newFolder = SendCreateNewFolderCommandSync(project, newFolderPath);
					Deployment.Current.Dispatcher.BeginInvoke(
						() =>
							{
								project.Folders.Add(newFolder);
								callback(newFolder);
							});
				});

			thread.Start();
		}

		/// <summary>
		/// Builds the folder model on the client, with DateTime.Now for both timestamps. The
		/// returned model is this client-built instance, not one parsed from the reply.
		/// </summary>
		FolderModel SendCreateNewFolderCommandSync(ProjectModel project, string newFolderPath)
		{
			FolderModel newFolder = new FolderModel {Project = project, Path = newFolderPath, Created = DateTime.Now, LastUpdated = DateTime.Now};

			Command command = new Command("createNewFolder");
			command.AddParam(new Param("repositoryPath", project.RepositoryPath));

			Param folderPam = new Param("folderInfo");
			// Name is not set explicitly; it is read from the model after Path has been assigned.
			folderPam.AddParam(new Param("name", newFolder.Name));
			folderPam.AddParam(new Param("path", newFolder.Path));
			folderPam.AddParam(new Param("created", DateTimeUtil.ToJavaTime(newFolder.Created).ToString()));
			folderPam.AddParam(new Param("lastUpdated", DateTimeUtil.ToJavaTime(newFolder.LastUpdated).ToString()));
			command.AddParam(folderPam);

			Request request = new Request().Command(command);
			StudioContext.PostCommandSync(
				"projectManager",
				request,
				true,
				true);

			return newFolder;
		}

		/// <summary>
		/// Pushes both projects to the server, even when they are the same instance, then copies
		/// the script. Unlike CopyFolderAsync, the callback runs on this worker thread rather than
		/// the dispatcher, with either the new script or the exception.
		/// </summary>
		public void CopyScriptAsync(ProjectModel sourceProject, ProjectModel targetProject, string originalScriptId, string newScriptName, int index, Action<ScriptModel, Exception> callback)
		{
			Thread thread = new Thread(() => 
			{
				try
				{
					// Svnをサーバに
					UpdateServerCacheSync(sourceProject);
					// Svnをサーバに
					UpdateServerCacheSync(targetProject);
					// コピー実行
					ScriptModel newScript = CopyScriptSync(sourceProject, targetProject, originalScriptId, newScriptName, index);
					if (callback != null)
					{
						callback(newScript, null);
					}
				}
				catch(Exception e)
				{
					if (callback != null)
					{
						callback(null, e);
					}
				}
			});
			thread.Start();	
		}

		/// <summary>
		/// Asks the server to copy, loads the copy by its new name from the target project, then
		/// appends, opens and marks it modified. Returns null without touching the target project
		/// when LoadScript found nothing.
		/// </summary>
		public ScriptModel CopyScriptSync(ProjectModel sourceProject, ProjectModel targetProject, string originalScriptId, string newScriptName, int index)
		{
			SendCopyScriptSync(sourceProject, targetProject, originalScriptId, newScriptName, index);
			// プロジェクトロード
			ScriptModel script = scriptService.LoadScript(newScriptName, targetProject);
			if (script != null) {
                    targetProject.Scripts.Add(script);
				scriptService.OpenScriptSync(script);
                script.IsModified = true;
                // After opening, each variable's modified flag is cleared, leaving only the script
                // itself marked modified.
                foreach (VariableModel vari in script.ScriptContent.Variables) {
                    vari.IsModified = false;
                }
			}
			return script;
		}

		/// <summary>
		/// Before copying, always pushes the target project and pushes the source only when it is a
		/// different instance (reference comparison). finished runs on the dispatcher for both
		/// outcomes and must not be null.
		/// </summary>
		public void CopyFolderAsync(ProjectModel sourceProject, ProjectModel targetProject, FolderModel srcFolder, FolderModel targetFolder,
			string newFolderName, Action<FolderModel, Exception> finished)
		{
			Thread thread = new Thread(() => 
			{
				try
				{
					UpdateServerCacheSync(targetProject);
					if (sourceProject != targetProject) {
						UpdateServerCacheSync(sourceProject);
					}

					FolderModel newFolder = CopyFolderSync(sourceProject, targetProject, srcFolder, targetFolder, newFolderName);
					Deployment.Current.Dispatcher.BeginInvoke(delegate(){
						finished(newFolder, null);
					});
				}
				catch(Exception exception)
				{
					Deployment.Current.Dispatcher.BeginInvoke(delegate(){
						finished(null, exception);
					});
				}
			});

			thread.Start();
		}

		/// <summary>
		/// Recursively copies a folder and everything under it into the target project. The new
		/// folder is created on the server synchronously, and its addition to the target's folder
		/// list is queued to the dispatcher while the copy continues on this thread.
		/// </summary>
		public FolderModel CopyFolderSync(ProjectModel sourceProject, ProjectModel targetProject, FolderModel srcFolder, FolderModel targetFolder, string newFolderName)
		{
			// A null target folder places the copy at the root: "backup" with name "x" gives
			// "backup/x", and no target gives "x".
			string newFolderPath = targetFolder == null ? newFolderName : targetFolder.Path + '/' + newFolderName;
			FolderModel newFolder = SendCreateNewFolderCommandSync(targetProject, newFolderPath);
			Deployment.Current.Dispatcher.BeginInvoke(delegate() {
				targetProject.Folders.Add(newFolder);
			});

			// フォルダの配下をコピーする
			foreach (DataModel child in ProjectModelUtil.GetChildren(sourceProject, srcFolder)) {
				if (child is ScriptModel) {
					ScriptModel srcScript = (ScriptModel)child;
					CopyScriptSync(sourceProject, targetProject,
						srcScript.ID,
						newFolder.Path + '/' + ArrayUtil.LastOf(((ScriptModel)child).Name.Split(new [] {'/'})), srcScript.Index);
				} else if (child is FolderModel) {
					CopyFolderSync(sourceProject, targetProject, (FolderModel)child, newFolder, ((FolderModel)child).Name);
				}
			}
			return newFolder;
		}

		/// <summary>
		/// Sends copyScript to designerService with flat params: both repository paths, the
		/// original script id, the new name and the index as text.
		/// </summary>
		void SendCopyScriptSync(ProjectModel sourceProject, ProjectModel targetProject, string originalScriptId, string newScriptName, int index)
		{
			Request request = Request.CreateCommand("copyScript")
				.Param("sourceRepositoryPath", sourceProject.RepositoryPath)
				.Param("targetRepositoryPath", targetProject.RepositoryPath)
				.Param("originalId", originalScriptId)
				.Param("newName", newScriptName)
				.Param("index", index.ToString())
				.Request;
			StudioContext.PostCommandSync(
				"designerService",
				request,
				true, true);
		}

		/// <summary>
		/// Commits the project with the given comment and label. On reply, every script's
		/// IsNotCommitted flag is cleared and the project's metadata is refreshed from the first
		/// result before the callback runs.
		/// </summary>
		public void CommitProjectAsync(ProjectModel project, string comment, string label, Action<ProjectModel> callback)
		{
			Command command = new Command("commitProject");
			command.AddParam(new Param("repositoryPath", project.RepositoryPath));
			command.AddParam(new Param("comment", comment));
			command.AddParam(new Param("label", label));

			Request request = new Request().Command(command);
			StudioContext.PostCommandAsync(
				"projectManager",
				request,
				delegate(Response response)
				{
					foreach (ScriptModel scriptModel in project.Scripts)
					{
						scriptModel.IsNotCommitted = false;
					}

					Result result = response.Results[0];
					ProjectMetaData projectMetaData = ProjectService.ToProjectMetaData(result.GetParam("project"));
					project.ApplyMetaData(projectMetaData);

					if (callback != null)
					{
						callback(project);
					}
				},
				true,
				true);
		}

		/// <summary>
		/// Forces a commit synchronously. The model updates are queued to the dispatcher: the
		/// project is reconfigured from the reply, then every script and the project are marked
		/// committed and unmodified.
		/// </summary>
		void ForceCommitProjectSync(ProjectModel project) {
			var command = new Command("forceCommitProject");
			command.AddParam(new Param("repositoryPath", project.RepositoryPath));

			var request = new Request().Command(command);
			var response = StudioContext.PostCommandSync(
				"projectManager",
				request,
				true,
				true);

			var result = response.Results[0];

			Deployment.Current.Dispatcher.BeginInvoke(() => {
				this.ConfigureProjectModel(project, result);
				foreach (ScriptModel scriptModel in project.Scripts)
				{
					scriptModel.IsNotCommitted = false;
				}
				project.IsNotCommitted = false;
				project.IsModified = false;
			});
		}

		/// <summary>
		/// Restores the project to the given version. The callback receives a new ProjectModel
		/// holding only the returned metadata, not the caller's project with its folders and
		/// scripts.
		/// </summary>
		public void RestoreProjectAsync(ProjectModel project, string version, Action<ProjectModel> callback)
		{
			Command command = new Command("restoreProject");
			command.AddParam(new Param("repositoryPath", project.RepositoryPath));
			command.AddParam(new Param("version", version));
			
			Request request = new Request().Command(command);
			StudioContext.PostCommandAsync(
				"projectManager",
				request,
				delegate(Response response)
					{
						Result result = response.Results[0];
						
						ProjectModel restoreProject = new ProjectModel(DesignerContext);
						ProjectMetaData projectMetaData = ProjectService.ToProjectMetaData(result.GetParam("project"));
	
						restoreProject.ApplyMetaData(projectMetaData);

						if (callback != null)
						{
							callback(restoreProject);
						}
					},
				true,
				true);
		}

		/// <summary>
		/// Restores from the server-side backup. As with RestoreProjectAsync, the callback gets a
		/// new metadata-only ProjectModel.
		/// </summary>
		public void RestoreProjectFromBackupAsync(ProjectModel project, Action<ProjectModel> callback)
		{
			Command command = new Command("restoreProjectFromBackup");
			command.AddParam(new Param("repositoryPath", project.RepositoryPath));
			
			Request request = new Request().Command(command);
			StudioContext.PostCommandAsync(
				"projectManager",
				request,
				delegate(Response response)
					{
						Result result = response.Results[0];
						
						ProjectModel restoreProject = new ProjectModel(DesignerContext);
						ProjectMetaData projectMetaData = ProjectService.ToProjectMetaData(result.GetParam("project"));
	
						restoreProject.ApplyMetaData(projectMetaData);

						if (callback != null)
						{
							callback(restoreProject);
						}
					},
				true,
				true);
		}

		/// <summary>
		/// Clears the server-side backup; the reply is ignored and the callback only signals
		/// completion.
		/// </summary>
		public void ClearProjectBackupAsync(ProjectModel project, Action callback) {
			Command command = new Command("clearProjectBackup");
			command.AddParam(new Param("repositoryPath", project.RepositoryPath));
				
			Request request = new Request().Command(command);
			StudioContext.PostCommandAsync(
				"projectManager",
				request,
				delegate(Response response)
					{
						if (callback != null)
						{
							callback();
						}
					},
				true,
				true);
		}

		/// <summary>
		/// Reads whether a backup exists. The reply is parsed only when a callback is given.
		/// "exist" goes through bool.Parse, which accepts "true" or "false" in any case and throws
		/// on anything else.
		/// </summary>
		public void GetProjectBackupStatusAsync(ProjectModel project, Action<BackupStatus> callback)
		{
			Command command = new Command("getProjectBackupStatus");
			command.AddParam(new Param("repositoryPath", project.RepositoryPath));
				
			Request request = new Request().Command(command);
			StudioContext.PostCommandAsync(
				"projectManager",
				request,
				delegate(Response response)
				{
					if (callback != null)
					{
						Result result = response.Results[0];
						Param existParam = result.GetParam("exist");
						bool exist = bool.Parse(existParam.Text);
						// Without a backup, the timestamp stays default(DateTime) and
						// "lastModified" is not read.
						var modified = default(DateTime);
						if (exist) {
							var modifiedParam = result.GetParam("lastModified");
							modified = DateTimeUtil.FromJavaTime(long.Parse(modifiedParam.Text));
						}
						var bkupInfo = new BackupStatus(exist, modified);
						callback(bkupInfo);
					}
				},
				true,
				true);
		}

		/// <summary>
		/// Resets the project's conflict state on the server. The callback gets a new ProjectModel
		/// carrying only the returned metadata.
		/// </summary>
		public void ResetProjectConflictStateAsync(ProjectModel project, Action<ProjectModel> callback)
		{
			Command command = new Command("resetProjectConflictState");
			command.AddParam(new Param("repositoryPath", project.RepositoryPath));
			
			Request request = new Request().Command(command);
			StudioContext.PostCommandAsync(
				"projectManager",
				request,
				delegate(Response response)
					{
						Result result = response.Results[0];
						
						ProjectModel restoreProject = new ProjectModel(DesignerContext);
						ProjectMetaData projectMetaData = ProjectService.ToProjectMetaData(result.GetParam("project"));
	
						restoreProject.ApplyMetaData(projectMetaData);

						if (callback != null)
						{
							callback(restoreProject);
						}
					},
				true,
				true);
		}

        /// <summary>
        /// Collects the "name" attribute of every "script" param under "removedEntry", in reply
        /// order. The callback gets an empty array when there are none.
        /// </summary>
        public void GetRemovedLocalScriptNamesAsync(string repositoryPath, Action<string[]> callback)
        {
            Request request = Request.CreateCommand("getRemovedLocalScriptNames")
                .Param("project")
                .Attr("repositoryPath", repositoryPath)
                .Request;

            StudioContext.PostCommandAsync(
                "projectManager",
                request,
                delegate(Response response)
                {
                    Result result = response.Results[0];

                    Param removedEntryParam = result.GetParam("removedEntry");
                    List<string> scriptNameList = new List<string>();
                    foreach (Param scriptParam in removedEntryParam.GetParams("script"))
                    {
                        scriptNameList.Add(scriptParam["name"]);
                    }

                    if (callback != null)
                    {
                        callback(scriptNameList.ToArray());
                    }
                },
                true,
                true);
        }

		/// <summary>
		/// Builds a ProjectModel from a project param whose "folder" and "script" entries are
		/// nested inside it, unlike the sibling layout that ConfigureProjectModel reads. Scripts
		/// are not opened, and every script and folder is marked unmodified.
		/// </summary>
		ProjectModel ToConflictingProjectModel(Param projectParam)
		{
			ProjectModel projectModel = new ProjectModel(DesignerContext);

			ProjectMetaData projectMetaData = ProjectService.ToProjectMetaData(projectParam);
			projectModel.ApplyMetaData(projectMetaData);

			Param[] folderParams = projectParam.GetParams("folder");
            Param[] scriptParams = projectParam.GetParams("script");
			
			FolderModel[] folders = ToFolderModels(projectModel, folderParams);
			var scripts = ToScriptContainers(projectModel, scriptParams);

            // Scripts and folders are emptied before AddProjectChildItem fills them, so the tree
            // contains only what this param describes.
            projectModel.Scripts.Clear();
            projectModel.ClearFolders();
            this.AddProjectChildItem(projectModel, folders, scripts, false);

            foreach (ScriptModel scriptModel in projectModel.Scripts)
            {
                scriptModel.IsModified = false;
            }
            foreach (FolderModel folderModel in projectModel.Folders.Children)
            {
                folderModel.IsModified = false;
            }

			return projectModel;
		}

		/// <summary>
		/// Merges a reply into an existing project instead of replacing its children. Metadata is
		/// applied first, then the flag and specification fields, then folders matched by path and
		/// scripts matched by ID. Entries missing from the reply are kept, and only new ones are
		/// added.
		/// </summary>
		void ConfigureProjectModel(ProjectModel project, Result result)
		{
			Param projectParam = result.GetParam("project");
			Param[] folderParams = result.GetParams("folder");
			Param[] scriptParams = result.GetParams("script");
			
			ProjectMetaData projectMetaData = ProjectService.ToProjectMetaData(result.GetParam("project"));
			project.ApplyMetaData(projectMetaData);

			// The Param argument selects the static overload below, which copies the flag and
			// specification attributes.
			ConfigureProjectModel(project, projectParam);
			ConfigureProjectFolderModels(project, folderParams);
			ConfigureProjectScriptContainers(project, scriptParams);
		}

		/// <summary>
		/// isNotCommitted, isConflicting and isWritable are required: bool.Parse throws when any is
		/// missing or not a boolean. The service name and the three specification names are copied
		/// as they are.
		/// </summary>
		static void ConfigureProjectModel(ProjectModel project, Param projectParam)
		{
            project.IsNotCommitted = bool.Parse(projectParam["isNotCommitted"]);
			project.IsConflicting = bool.Parse(projectParam["isConflicting"]);
			project.IsWritable = bool.Parse(projectParam["isWritable"]);
			project.ServiceName = projectParam["serviceName"];
            project.SpecCompanyName = projectParam["specCompanyName"];
            project.SpecProjectName = projectParam["specProjectName"];
            project.SpecAuthorName = projectParam["specAuthorName"];
		}
		
		/// <summary>
		/// Replaces the project's children wholesale from the reply, then deserializes every script
		/// that can be reached from the root of the rebuilt tree. Existing script models are
		/// discarded, so flags set on them before the call do not survive.
		/// </summary>
		void ConfigureProjectModel_RefreshChildren(ProjectModel project, Result result)
		{
			Param projectParam = result.GetParam("project");
			Param[] folderParams = result.GetParams("folder");
			Param[] scriptParams = result.GetParams("script");
			
			ProjectMetaData projectMetaData = ProjectService.ToProjectMetaData(result.GetParam("project"));
			project.ApplyMetaData(projectMetaData);

			ConfigureProjectModel(project, projectParam);
			var folders = ToFolderModels(project, folderParams);
			var scripts = ToScriptContainers(project, scriptParams);

			project.Scripts.Clear();
			project.ClearFolders();
			this.AddProjectChildItem(project, folders, scripts, false);
			
			// The walk starts at the root (a null parent) and descends through folders, collecting
			// scripts in tree order.
			var children = GetScriptChildren(folders, scripts, ProjectModelUtil.GetChildren(folders, scripts, null));
			foreach (ScriptModel script in children) {
                this.DeserializeScript(script);
                if (script.HasError) {
					script.HasError = true;
				}
			}
		}

		/// <summary>
		/// Depth-first: each folder is expanded into its children on the spot, and scripts are
		/// taken in the order GetChildren yields them. With root [F1, S1] and F1 [S2], the result
		/// is [S2, S1].
		/// </summary>
		IEnumerable<ScriptModel> GetScriptChildren(
        	FolderModel[] folders, ScriptModel[] scripts, IEnumerable<DataModel> children)
		{
			 var ret = new List<ScriptModel>();
			
			foreach (DataModel child in children) {
				if (child is FolderModel) {
					var folder = (FolderModel)child;
					var grandChildren = ProjectModelUtil.GetChildren(folders, scripts, folder);
					ret.AddRange(GetScriptChildren(folders, scripts, grandChildren));
				} else if (child is ScriptModel) {
					var scriptModel = (ScriptModel)child;
					ret.Add(scriptModel);
				}
			}
			return ret;
		}

		/// <summary>
		/// Builds fresh script content from the model's ContentXml. IsLoading is true only while
		/// this runs, and the finally block resets it even on failure.
		/// </summary>
		void DeserializeScript(ScriptModel scriptModel)
		{
			var script = scriptModel.NewScript();
			scriptModel.IsLoading = true;
			try
			{
				var deserializer = new ScriptDeserializer(DesignerContext);
				deserializer.DeserializeSync(script, scriptModel.ContentXml);
			}
			catch (Exception exception)
			{
				// A deserialization failure marks the script as failed and in error and shows a
				// dialog, but is not rethrown, so a refresh continues with the remaining scripts.
				script.IsLoadFailed = true;
				script.HasError = true;
				var uiService = DesignerContext.GetUiService<IStudioUiService>();
				uiService.ShowErrorDialog(exception, null);
			}
			finally
			{
				scriptModel.IsLoading = false;
			}
		}

		/// <summary>
		/// Matches each folder param to an existing folder by path with a linear search; a null
		/// result from Find means the folder is new. New folders are fully configured before being
		/// added, so the list never holds a half-filled entry.
		/// </summary>
		static void ConfigureProjectFolderModels(ProjectModel project, Param[] folderParams)
		{
			foreach (Param folderParam in folderParams)
			{
				string path = folderParam["path"];

				FolderModel folder = ArrayUtil.Find(project.Folders.Children, (FolderModel item) => item.Path == path);
				bool toAdd = false;
				if (folder == null) {
					folder = new FolderModel();
					toAdd = true;
				}
				ConfigureFolder(folder, folderParam, project, path);
				if (toAdd) {
					project.Folders.Add(folder);
				}
			}			
		}

		/// <summary>
		/// The same merge as for folders, keyed by script ID. An existing ScriptModel keeps its
		/// identity and only has its fields overwritten.
		/// </summary>
		void ConfigureProjectScriptContainers(ProjectModel project, Param[] scriptParams)
		{
			foreach (Param scriptParam in scriptParams)
			{
				string id = scriptParam["id"];
				ScriptModel current = ArrayUtil.Find(project.Scripts.Children, (ScriptModel item) => item.ID == id);
                bool toAdd = false;
                if (current == null) {
                    current = new ScriptModel(DesignerContext, id);
                    toAdd = true;
                }
                ConfigureScript(current, scriptParam, project);
                if (toAdd) {
                    project.Scripts.Add(current);
                }
			}
		}

		/// <summary>
		/// Creates a fresh FolderModel per param, in reply order, without looking at the project's
		/// current folders.
		/// </summary>
		static FolderModel[] ToFolderModels(ProjectModel project, Param[] folderParams)
		{
			List<FolderModel> folders = new List<FolderModel>();
			foreach (Param folderParam in folderParams)
			{
				string path = folderParam["path"];
				FolderModel folder = new FolderModel();

				ConfigureFolder(folder, folderParam, project, path);

				folders.Add(folder);
			}

			return folders.ToArray();
		}

		/// <summary>
		/// Creates a fresh ScriptModel per param, keyed by its "id", in reply order.
		/// </summary>
		ScriptModel[] ToScriptContainers(ProjectModel project, Param[] scriptParams)
		{
			List<ScriptModel> containers = new List<ScriptModel>();
			foreach (Param scriptParam in scriptParams)
			{
				string id = scriptParam["id"];
                ScriptModel container = new ScriptModel(DesignerContext, id);

				ConfigureScript(container, scriptParam, project);

				containers.Add(container);
			}
			return containers.ToArray();
		}

		/// <summary>
		/// Project and path are always set. The timestamps are overwritten only when present and
		/// non-empty, so a merge keeps the old values and a new folder keeps its defaults
		/// otherwise.
		/// </summary>
		static void ConfigureFolder(FolderModel folder, Param folderParam, ProjectModel project, string path)
		{
			folder.Project = project;
			folder.Path = path;

			if (folderParam.ContainsAttribute("created") && !string.IsNullOrEmpty(folderParam["created"]))
			{
				folder.Created = DateTimeUtil.FromJavaTime(long.Parse(folderParam["created"]));
			}

			if (folderParam.ContainsAttribute("lastUpdated") && !string.IsNullOrEmpty(folderParam["lastUpdated"]))
			{
				folder.LastUpdated = DateTimeUtil.FromJavaTime(long.Parse(folderParam["lastUpdated"]));
			}
		}

		/// <summary>
		/// Name, version and the three boolean flags are required; bool.Parse throws on a missing
		/// flag. Index, lastUpdated and hasError are optional. The "content" param's text becomes
		/// ContentXml, which DeserializeScript later reads.
		/// </summary>
		static void ConfigureScript(ScriptModel script, Param scriptParam, ProjectModel project)
		{
			script.Project = project;
			script.Name = scriptParam["name"];
			script.Version = scriptParam["version"];
			script.IsConflicting = bool.Parse(scriptParam["isConflicting"]);
			script.IsLocked = bool.Parse(scriptParam["isLocked"]);
			script.IsNotCommitted = bool.Parse(scriptParam["isNotCommitted"]);

			if (scriptParam.ContainsAttribute("index") && !string.IsNullOrEmpty(scriptParam["index"]))
			{
				script.Index = int.Parse(scriptParam["index"]);
			}

			if (scriptParam.ContainsAttribute("lastUpdated") && !string.IsNullOrEmpty(scriptParam["lastUpdated"]))
			{
				script.LastModified = DateTimeUtil.FromJavaTime(long.Parse(scriptParam["lastUpdated"]));
			}

			if (scriptParam.ContainsAttribute("hasError")) {
				script.HasError = bool.Parse(scriptParam["hasError"]);
			}

			var scriptContentParam = scriptParam.GetParam("content");
			if (scriptContentParam != null) {
				script.ContentXml = scriptContentParam.Text;
			}
		}

		/// <summary>
		/// Adds every direct child of parentFolder. Folders recurse through AddChildItem, which
		/// gives a pre-order walk.
		/// </summary>
		void AddFolderChildItem(ProjectModel project, FolderModel[] folders, ScriptModel[] scripts, FolderModel parentFolder, bool openScript)
		{
		    var children = ProjectModelUtil.GetChildren(folders, scripts, parentFolder);
			foreach (DataModel child in children)
			{
				AddChildItem(project, child, folders, scripts, openScript);
			}
		}

		/// <summary>
		/// A folder is added to the project before its own children, so parents always come before
		/// their contents. Scripts are opened synchronously only when openScript is true, which no
		/// caller in this class requests.
		/// </summary>
		void AddChildItem(ProjectModel project, DataModel child, FolderModel[] folders, ScriptModel[] scripts, bool openScript)
		{
			if (child is FolderModel)
			{
				FolderModel folder = (FolderModel)child;
				project.Folders.Add(folder);
				this.AddFolderChildItem(project, folders, scripts, folder, openScript);
			}
			else if (child is ScriptModel)
			{
				ScriptModel script = (ScriptModel)child;
				project.Scripts.Add(script);
			    if (openScript)
			    {
			        this.scriptService.OpenScriptSync(script);
			    }
			}
		}

		/// <summary>
		/// Starts the pre-order walk at the root by asking GetChildren for the items with no
		/// parent. With root [F1, S1] and F1 [S2], the adds run F1, S2, S1.
		/// </summary>
		void AddProjectChildItem(ProjectModel project, FolderModel[] folders, ScriptModel[] scripts, bool openScript)
		{
		    var children = ProjectModelUtil.GetChildren(folders, scripts, null);
			foreach (DataModel child in children)
			{
				AddChildItem(project, child, folders, scripts, openScript);
			}
		}

		/// <summary>
		/// Returns an empty array when the reply has no results or the first result's status is
		/// "error". The raw response is passed along as well, so the caller can inspect the
		/// failure.
		/// </summary>
		public void GetScriptLockInfos(ProjectModel project, Action<Response, LockInfo[]> callback)
		{
			Command command = new Command("getScriptLockInfos");
			command.AddParam(new Param("repositoryPath", project.RepositoryPath));
			Request request = new Request().Command(command);
			StudioContext.PostCommandAsync(
				"projectManager",
				request,
				delegate(Response response)
				{
					var lst = new List<LockInfo>();
					if (response.Results.Length > 0 && response.Results[0].Status != "error") {
						foreach (Param param in response.Results[0].GetParams("lockInfo")) {
							lst.Add(LockInfo.LockInfoUtil.ToLockInfo(param));
						}
					}
					if (callback != null) {
						callback(response, lst.ToArray());
					}
				},
				false,
				false);
		}

		/// <summary>
		/// Reads every "lockInfo" param from the first result directly, without the result-count or
		/// status check that GetScriptLockInfos makes.
		/// </summary>
		public void GetScriptLockInfosByOthers(ProjectModel project, Action<LockInfo[]> callback)
		{
			Command command = new Command("getScriptLockInfosByOthers");
			command.AddParam(new Param("repositoryPath", project.RepositoryPath));
			Request request = new Request().Command(command);
			StudioContext.PostCommandAsync(
				"projectManager",
				request,
				delegate(Response response)
				{
					var lst = new List<LockInfo>();
					foreach (Param param in response.Results[0].GetParams("lockInfo")) {
						lst.Add(LockInfo.LockInfoUtil.ToLockInfo(param));
					}
					if (callback != null) {
						callback(lst.ToArray());
					}
				},
				true,
				true);
		}

		/// <summary>
		/// Posts through PostCommandParallel. The booleans are formatted with InvariantCulture as
		/// "True" or "False". A communication error takes precedence over a server error.
		/// targetDirectory is taken whenever the first result has it, even when an error was also
		/// found, so the callback may get both values, either, or neither.
		/// </summary>
		public void GenerateProjectDocument(ProjectModel projectModel, bool pspDataFlowVisible, bool toExpandNodesWithoutMappingLink, Action<string, Exception> callback) {
			var command = new Command("generateProjectDocument");
			command.AddParam(new Param("repositoryPath", projectModel.RepositoryPath));
			command.AddParam(new Param("pspDataFlowVisible", pspDataFlowVisible.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			command.AddParam(new Param("toExpandNodesWithoutMappingLink", toExpandNodesWithoutMappingLink.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			Request request = new Request().Command(command);
			StudioContext.PostCommandParallel(
				"projectManager",
				request,
				delegate(Response response)
				{
					Exception error = null;
					if (CommandUtil.HasCommunicationError(response)) {
						error = CommandUtil.CreateCommunicationError(response);
					} else if (CommandUtil.HasServerError(response)) {
						error = CommandUtil.CreateServerError(response);
					}
					string docDirectory = null;
					if (response.Results != null && response.Results.Length > 0) {
						var docDirectoryParam = response.Results[0].GetParam("targetDirectory");
						if (docDirectoryParam != null) {
							docDirectory = docDirectoryParam.Text;
						}
					}
					if (callback != null) {
						callback(docDirectory, error);
					}
				},
				false,
				false);
		}

		/// <summary>
		/// The same as GenerateProjectDocument, with the script's id added and the repository path
		/// taken from the script's project.
		/// </summary>
		public void GenerateScriptDocument(ScriptModel scriptModel, bool pspDataFlowVisible, bool toExpandNodesWithoutMappingLink, Action<string, Exception> callback) {
			var projectModel = scriptModel.Project;
			var command = new Command("generateScriptDocument");
			command.AddParam(new Param("repositoryPath", projectModel.RepositoryPath));
			command.AddParam(new Param("scriptId", scriptModel.ID));
			command.AddParam(new Param("pspDataFlowVisible", pspDataFlowVisible.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			command.AddParam(new Param("toExpandNodesWithoutMappingLink", toExpandNodesWithoutMappingLink.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			Request request = new Request().Command(command);
			StudioContext.PostCommandParallel(
				"projectManager",
				request,
				delegate(Response response)
				{
					Exception error = null;
					if (CommandUtil.HasCommunicationError(response)) {
						error = CommandUtil.CreateCommunicationError(response);
					} else if (CommandUtil.HasServerError(response)) {
						error = CommandUtil.CreateServerError(response);
					}
					string docDirectory = null;
					if (response.Results != null && response.Results.Length > 0) {
						var docDirectoryParam = response.Results[0].GetParam("targetDirectory");
						if (docDirectoryParam != null) {
							docDirectory = docDirectoryParam.Text;
						}
					}
					if (callback != null) {
						callback(docDirectory, error);
					}
				},
				false,
				false);
		}


		#region implementing ConflictedWorkspaceService

		/// <summary>
		/// プロジェクトの更新結果を判定した結果を返す。
		/// </summary>
		/// <param name="statusStr">XmlServiceサーバから返されるステータスに対応した文字列</param>
		/// <returns>変更の状態を示す<code>ConflictStatus</code>列挙値</returns>
		private ConflictStatus ToUpdateStatus(string statusStr)
		{
			// Maps the server's status text; the singular "scriptConflict" maps to
			// ScriptsConflict, and anything else throws.
			switch (statusStr)
			{
				case "noConflict":
					return ConflictStatus.NoConflict;
				case "projectConflict":
					return ConflictStatus.ProjectConflict;
				case "scriptConflict":
					return ConflictStatus.ScriptsConflict;
				default:
					throw new InvalidOperationException(string.Format("Invalid Staus Value. Value: {0}", statusStr));
			}
		}

		/// <summary>
		/// Chains the restore through callbacks. The version history is loaded, the user picks a
		/// version, the lock is checked, then the script is restored, reopened and marked modified.
		/// Every callback except restoreDialogueModel is asserted non-null. A lock held by someone
		/// else ends the chain at scriptLocked, and each failure ends it at errorOccured.
		/// </summary>
		public void RestoreScript(ScriptModel script, RestoreDialogueModel restoreDialogueModel,
			Action getVersionHistoryFinished, Action restoreConfirmed,
			Action<LockInfo> scriptLocked, Action<Exception> errorOccured, Action restoreFinished)
		{
			Assert.NotNull(script, "ScriptModel");
			Assert.NotNull(getVersionHistoryFinished, "getVersionHistoryFinished");
			Assert.NotNull(restoreConfirmed, "restoreConfirmed");
			Assert.NotNull(scriptLocked, "scriptLocked");
			Assert.NotNull(errorOccured, "errorOccured");
			Assert.NotNull(restoreFinished, "restoreFinished");

			try
			{
				scriptService.GetVersionHistory(script.Project.RepositoryPath, script.ID,
					delegate(VersionInfo[] versionInfos)
					{
						// Signalled as soon as the history arrives, before the version dialog
						// opens.
						getVersionHistoryFinished();
						restoreDialogueModel.SelectVersion(versionInfos,
							delegate(string selectedVersion)
							{
								// Signalled once a version has been chosen, before the lock query
								// starts.
								restoreConfirmed();
								// This try covers only starting the lock query; exceptions raised
								// later inside its callbacks are not caught here.
								try
								{
									scriptService.GetScriptLockInfoAsync(script,
										delegate(LockStatus status, LockInfo info)
										{
											if (status == LockStatus.LOCKED_BY_OTHERS)
											{
												scriptLocked(info);
											}
											else
											{
												scriptService.RestoreScript(script.Project, script.ID, selectedVersion,
													delegate(Exception error)
													{
														if (error != null)
														{
															errorOccured(error);
														}
														else
														{
															scriptService.OpenScriptAsync(script,
																delegate(Exception exception)
																{
																	if (exception != null)
																	{
																		errorOccured(exception);
																	}
																	else
																	{
																		script.IsModified = true;
																		restoreFinished();
																	}
																});
														}
													});
											}
										});
								}
								catch (Exception exception)
								{
									errorOccured(exception);
								}
							});
					});
			}
			catch (Exception exception)
			{
				// getVersionHistoryFinished is still signalled when starting the history request
				// throws, so it fires on both paths before errorOccured.
				getVersionHistoryFinished();
				errorOccured(exception);
			}
		}

		/// <summary>
		/// Commits only a project marked not committed; otherwise it returns immediately without a
		/// dialog. It first updates from the server. Every conflict status then continues into the
		/// NoConflict branch, which refreshes and either records the conflict or asks for commit
		/// details and commits.
		/// </summary>
		public void Commit(ProjectModel project, Action<ProjectConflictInfo> conflicted,
			Action<ProjectModel> commitCompleted)
		{	// IsNotCommitted が立っていない場合は、ダイアログを表示することなくただちに処理終了
			if (!project.IsNotCommitted)
			{
				return;
			}

			UpdateProjectAsync(project,
				delegate(UpdateResult updateResult)
				{
					List<ScriptModel> scriptConflictScripts = new List<ScriptModel>();
					switch (updateResult.ConflictStatus)
					{
						// A project conflict is reported through conflicted first, then handled by
						// the NoConflict branch, which refreshes without committing.
						case ConflictStatus.ProjectConflict:
							if (conflicted != null)
							{
								ProjectConflictInfo conflictInfo = new ProjectConflictInfo(updateResult);
								conflicted(conflictInfo);
							}
							goto case ConflictStatus.NoConflict;
						case ConflictStatus.ScriptsConflict:
							scriptConflictScripts.AddRange(updateResult.ConflictScripts);

							#region show Script conflict dialog
							{
								// Joins the conflicting script names with newlines for the dialog;
								// ["A", "B"] gives "A\nB".
								string scriptNameList = "";
								for (int i = 0, len = scriptConflictScripts.Count; i < len; i++)
								{
									if (i != 0)
									{
										scriptNameList += "\n";
									}
									scriptNameList += scriptConflictScripts[i].Name;
								}

								// show dialog.
								var dialog = new ErrorDialog(ServicesStrings.WorkspaceServiceScriptConflictDialogTitle,
									ServicesStrings.WorkspaceServiceScriptConflictMessage1 + "\n\n" + ServicesStrings.WorkspaceServiceScriptConflictMessage2 + "\n" + ServicesStrings.WorkspaceServiceScriptConflictMessage3 + "\n\n" + scriptNameList);
								dialog.MinWidth = 600;
								dialog.ShowError();
							}
							#endregion

							goto case ConflictStatus.NoConflict;

						// Unreachable for the three values ToUpdateStatus produces; any other
						// status throws.
						default:
							throw new InvalidOperationException();

						case ConflictStatus.NoConflict:
							// Every status refreshes first. For a conflict, the project's last
							// version info is recorded and scripts are flagged by name. The flags
							// are set after the refresh because the refresh replaces every script
							// model.
							RefreshProjectAsync(project,
								delegate(Exception exception)
								{
									if (exception != null)
									{
										throw exception;
									}

									if (updateResult.ConflictStatus != ConflictStatus.NoConflict) {
										projectService.GetVersionHistory(project.RepositoryPath, versionInfos => {
											if (versionInfos != null && versionInfos.Length > 0) {
												project.ConflictVersionInfo = versionInfos[versionInfos.Length-1];
											}
										});
										foreach (var scriptConflictScript in scriptConflictScripts) {
											foreach (var projectScript in project.Scripts) {
												if (scriptConflictScript.Name == projectScript.Name) {
													projectScript.IsConflicting = true;
												}
											}
										}
										return;
									}

									// Only with no conflict: the removed script names are fetched,
									// the user confirms a comment and label, the project is
									// committed and refreshed again, and then commitCompleted
									// receives the project.
									this.GetRemovedLocalScriptNamesAsync(project.RepositoryPath,
										delegate(string[] removedScripts)
										{
											DesignerUiService.ShowConfirmCommitDialog(project, removedScripts, delegate(CommitInfo commitInfo)
											{
												this.CommitProjectAsync(project, commitInfo.Comment, commitInfo.Label,
													delegate(ProjectModel prj)
													{
														RefreshProjectAsync(project,
															delegate(Exception error)
															{
																if (error != null)
																{
																	throw error;
																}

																if (commitCompleted != null)
																{
																	commitCompleted(project);
																}
															});
													});
											});
										});
								});
							break;
					}
				});
		}

		#endregion
	}
}
