/*
 * Drives uploading a project into the server store. ShowDialog uploads a chosen zip file to a
 * fresh temporary folder under the relay server directory. It then asks the project service what
 * the upload contains and branches on the file type. A project repository is saved directly unless
 * its name clashes with an existing server project; on a clash, a wizard lets the user choose
 * overwrite or rename. A version snapshot always goes through a wizard.
 * ShowLocalProjectUploadDialog reuses the snapshot wizard for a local repository path, and the
 * naming helpers back the rename validation in ProjectRepositorySaveOptionViewModel.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Windows.Controls;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Upload;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;

using static Sollador.DataSpider.WebStudio.Views.Studio;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Upload
{
    public static class ProjectUploadUtil
    {
        /// <summary>
        /// Keeps projects that exist on the server; the name clash that opens the
        /// overwrite-or-rename wizard is searched with this filter.
        /// </summary>
        public static readonly Predicate<ProjectMetaData> AllProjectCondition = p => p.HasServerProject;

        public static readonly Predicate<ProjectMetaData> HomeProjectCondition = delegate(ProjectMetaData p)
        {
            // A plain string prefix test on the repository path, combined with the server check;
            // used for the rename duplicate check.
            return p.RepositoryPath.StartsWith("/home") && p.HasServerProject;
        };

        public static void ShowDialog(Panel owner, Action completeCallback, Action cancelCallback)
        {
            // The N format writes the GUID as 32 hex digits without hyphens, so each upload gets
            // its own folder name under the relay directory.
            var serverTmpPath = FilePath.RelayServerDir + FilePath.Separator + Guid.NewGuid().ToString("N");

            // Only zip files are offered. A completed upload continues in UploadCompleted with the
            // same temp path, and cancelling runs cancelCallback.
            UploadUtil.Upload
                (
                    serverTmpPath,
                    () => UploadCompleted(owner, serverTmpPath, completeCallback),
                    cancelCallback,
                    new[] { Filter.ZipFiles }
                );
        }

        private static void UploadCompleted(Panel owner, string serverTmpPath, Action callback)
        {
            var projectService = StudioContext.GetService<IProjectService>();

            var info = new ProjectUploadInfo
            {
                ServerTmpPath = serverTmpPath,
            };

            // get uploaded project info
            projectService.GetUploadedProjectInfo(info, () =>
            {
                // The switch runs inside the service callback and reads ProjectFileType from the
                // same info object that was passed to the service.
                switch (info.ProjectFileType)
                {
                case ProjectUploadInfo.FileType.ProjectRepository:
                    SaveFromRepositoryFile(owner, info, callback);
                    break;
                case ProjectUploadInfo.FileType.VersionSnapshot:
                    SaveFromSnapshotFile(owner, info, callback);
                    break;
                case ProjectUploadInfo.FileType.Unknown:
                    // An unknown type throws inside the callback, so neither save path runs.
                    throw new ArgumentException(ProjectUploadStrings.FileTypeUnknownErrorMessage);
                }
            });
        }

        private static void SaveFromRepositoryFile(Panel owner, ProjectUploadInfo info, Action callback)
        {
            var projectService = StudioContext.GetService<IProjectService>();

            var projects = projectService.GetProjectList();

            // The clash check looks at all server projects, while the rename check in CheckName
            // looks only at /home projects.
            if (ContainsSameNameInAll(projects, info.ProjectName))
            {

                var dialog = new Controls.Wizard.WizardDialog(ProjectUploadStrings.Title)
                {
                    Width = 400,
                    Height = 350
                };
                dialog.Append(new ProjectRepositorySaveOptionPage(info, projects, dialog.ButtonModel));
                // Save runs when the wizard closes, using whatever option the page wrote into
                // info.
                dialog.Closed += (o, e) => Save(info, callback);
                dialog.Show(owner);
            }
            else
            {
                // With no clash, the project is saved with the default option and no dialog is
                // shown.
                info.ProjectSaveOption = ProjectUploadInfo.SaveOption.Default;
                Save(info, callback);
            }
        }

        private static void SaveFromSnapshotFile(Panel owner, ProjectUploadInfo info, Action callback)
        {
            var projectService = StudioContext.GetService<IProjectService>();

            var dialog = new Controls.Wizard.WizardDialog(ProjectUploadStrings.Title)
            {
                Width = 400,
                Height = 350
            };
            dialog.Append(new VersionSnapshotSaveOptionPage(info, projectService.GetServerProjectList(), dialog.ButtonModel));
            dialog.Closed += (o, e) => Save(info, callback);
            dialog.Show(owner);
        }

        private static void Save(ProjectUploadInfo info, Action callback)
        {
            var projectService = StudioContext.GetService<IProjectService>();
            projectService.SaveUploadedProject(info, callback);
        }

        public static void ShowLocalProjectUploadDialog(Panel owner, string repositoryPath, Action callback)
        {
            var projectService = StudioContext.GetService<IProjectService>();
            // Nothing was uploaded, so the temp path is empty and the project takes the repository
            // path's name; the local path is kept for UploadLocalOnlyProject.
            var info = new ProjectUploadInfo
            {
                ServerTmpPath = string.Empty,
                ProjectFileType = ProjectUploadInfo.FileType.VersionSnapshot,
                ProjectName = new FilePath(repositoryPath).Name,
                LocalOnlyProjectRepositoryPath = repositoryPath,
            };

            var dialog = new Controls.Wizard.WizardDialog(ProjectUploadStrings.Title)
            {
                Width = 400,
                Height = 350
            };
            dialog.Append(new VersionSnapshotSaveOptionPage(info, projectService.GetServerProjectList(),
                                                            dialog.ButtonModel));
            // Closing this wizard calls UploadLocalOnlyProject, not SaveUploadedProject as in the
            // uploaded cases.
            dialog.Closed += (o, e) => projectService.UploadLocalOnlyProject(info, callback);
            dialog.Show(owner);
            
        }

        public static string NewName(ProjectMetaData[] projects, string baseName)
        {
            var names = new List<string>();
            foreach (var project in GetProjectList(projects, AllProjectCondition))
            {
                names.Add(project.Name);
            }
            // Collects the names of all server projects and lets NamingManager derive a name from
            // baseName against them.
            return new NamingManager(names.ToArray()).NewName(baseName);
        }

        /// <summary>
        /// Lazy iterator: the predicate is applied only as the caller enumerates, in array order.
        /// </summary>
        public static IEnumerable<ProjectMetaData> GetProjectList(ProjectMetaData[] projects, Predicate<ProjectMetaData> predicate)
        {
            foreach (var project in projects)
            {
                if (predicate(project))
                {
                    yield return project;
                }
            }
        }

        public static void CheckName(ProjectMetaData[] projects, string name)
        {
            // Checks run in order, and the first failure throws a ValidationException: empty name,
            // then invalid file name, then a duplicate among /home projects.
            if (string.IsNullOrEmpty(name)) throw new ValidationException(ProjectUploadStrings.NameRequiredErrorMessage);

            var result = FileNameValidator.ValidateFileName(name);
            // ValidationResult.Success is null, so any other result carries an error message.
            if (result != System.ComponentModel.DataAnnotations.ValidationResult.Success)
            {
                throw new ValidationException(result.ErrorMessage);
            }
            if (ContainsSameNameInHome(projects, name))
            {
                throw new ValidationException(ProjectUploadStrings.DuplicateNameErrorMessage);
            }
        }

        private static bool ContainsSameNameInAll(ProjectMetaData[] projects, string projectName)
        {
            return ContainsSameName(projects, projectName, AllProjectCondition);
        }

        private static bool ContainsSameNameInHome(ProjectMetaData[] projects, string projectName)
        {
            return ContainsSameName(projects, projectName, HomeProjectCondition);
        }

        /// <summary>
        /// Returns true at the first filtered project whose name equals projectName under ordinal,
        /// case-sensitive string equality.
        /// </summary>
        private static bool ContainsSameName(ProjectMetaData[] projects, string projectName, Predicate<ProjectMetaData> condition)
        {
            foreach (var project in GetProjectList(projects, condition))
            {
                if (project.Name == projectName)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
