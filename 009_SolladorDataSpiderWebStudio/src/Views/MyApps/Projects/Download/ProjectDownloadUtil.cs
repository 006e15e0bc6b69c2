/*
 * Shows a one-page wizard for picking a project version, then downloads the choice as a zip file.
 * ShowDialog builds the dialog and its VersionSelectionViewModel. The dialog's Closed handler
 * chooses the path: the whole history goes through DownloadUtil, while a single version goes
 * through DownloadVersion. DownloadVersion asks for a save location and copies the stream returned
 * by IProjectService into it.
 */
using System;
using System.IO;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Util;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Download;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Download
{
    public static class ProjectDownloadUtil
    {
        /// <summary>
        /// 프로젝트 히스토리 다운로드 화면을 보여줍니다.
        /// </summary>
        /// <param name="fileSystemService">파일 시스템 서비스</param>
        /// <param name="owner">Wizard가 나타나는 크기의 Owner Panel</param>
        /// <param name="repositoryPath">프로젝트 경로</param>
        public static void ShowDialog(IFileSystemService fileSystemService, Panel owner, string repositoryPath)
        {
            var dialog = new WizardDialog
            {
                Width = 400,
                Height = 350
            };

            // The view model receives the dialog's ButtonModel, so the page's model can reach the
            // dialog buttons.
            var viewModel = new VersionSelectionViewModel(repositoryPath, dialog.ButtonModel);

            dialog.Header = string.Format(ProjectDownloadStrings.Title, viewModel.ProjectName);
            dialog.Append(new VersionSelectionPage(viewModel));
            dialog.Closed += (sender, e) =>
            {
                // Cancel ends here without downloading. Any other result reads the choice back
                // from the page's DataContext.
                if (e.Result == WizardDialogResult.Cancel)
                {
                    return;
                }

                var selectionViewModel = (VersionSelectionViewModel) e.Page.DataContext;
                if (selectionViewModel.Model.IsAllHistoryChecked)
                {
                    // For the whole-history download, null is passed as the version, together with
                    // the zip filter.
                    DownloadUtil.Download(fileSystemService, selectionViewModel.RepositoryPath, null, Filter.ZipFiles);
                }
                else
                {
                    DownloadVersion(selectionViewModel.RepositoryPath, selectionViewModel.Model.SelectedVersion.Version);
                }
            };
            dialog.Show(owner);
        }

        private static void DownloadVersion(string repositoryPath, string version)
        {
            var projectService = Studio.StudioContext.GetService<IProjectService>();
            var saveDialog = new SaveFileDialog();
            saveDialog.Filter = Filters.ToFilterString(Filter.ZipFiles);
            // ShowDialog returns a nullable bool. Only an explicit true continues, so a dismissed
            // dialog (false or null) downloads nothing.
            bool? isSaveDialogOk = saveDialog.ShowDialog();
            if (isSaveDialogOk == true)
            {
                // The callback receives the remote stream, copies it into the chosen file, and
                // then disposes it.
                projectService.Download(repositoryPath, version, remote =>
                {
                    try
                    {
                        using (Stream local = saveDialog.OpenFile())
                        {
                            int read;
                            var buffer = new byte[2048];
                            // Copies in 2048-byte chunks until Read returns 0, writing only the
                            // count actually read. A 5000-byte stream is written as 2048, 2048 and
                            // 904 bytes.
                            while ((read = remote.Read(buffer, 0, buffer.Length)) != 0)
                            {
                                local.Write(buffer, 0, read);
                            }
                        }
                    }
                    finally
                    {
                        // Runs even when opening or writing the local file throws, so the remote
                        // stream is released either way. The null check avoids a second exception
                        // if no stream was passed.
                        if (remote != null)
                        {
                            remote.Dispose();
                        }
                    }
                });
            }
        }
    }
}
