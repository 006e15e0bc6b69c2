/*
 * Turns the PSP data flow setting on or off for a set of repository projects. EnablePspDataFlow
 * locks the studio and creates a DesignerContext, whose callback reports whether initialization
 * failed. On success it queues DoEnablePspDataFlow on the executor. That method refreshes each
 * project, updates its scripts, saves only the projects that changed, and reports once: with the
 * first error, or with null after all projects finish. Each failure path, and the final report,
 * unlocks the studio and shows an error or success dialog.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Resources.Designer;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views {
	public class EnablePspDataFlowLauncher {
		#region public
		public static void EnablePspDataFlow(StudioContext studioContext, string[] repositoryPaths, bool enabled) {
			var studioUiService = studioContext.GetUiService<IStudioUiService>();
			// ロックする
			studioUiService.LockStudio();

			// この DesignerContext は Dispose しちゃダメ！！IDE の IDesignerContextResolver で保持してるインスタンスが参照
			DesignerContext designerContext = null;
			// Declaring the variable as null first lets the lambda capture designerContext, which
			// it needs once initialization ends. The callback receives the initialization
			// exception, or null on success.
			designerContext = new DesignerContext(studioContext, (exception) => {
				if (exception != null) {
					studioUiService.UnlockStudio();
					studioUiService.ShowErrorDialog(exception, null);
					return;
				}

				ExecutorFactory.Get().BeginInvoke(() => DoEnablePspDataFlow(designerContext, repositoryPaths, enabled, updateException => {
					// ロックを解除
					studioUiService.UnlockStudio();

					// すべてのスクリプトの更新チェックが終わった時点で、ダイアログ表示
					if (updateException != null) {
						studioUiService.ShowErrorDialog(updateException, null);
					} else {
						studioUiService.ShowMessageDialog(DesignerStrings.EnablePspDataFlowDialogTitle
							, DesignerStrings.EnablePspDataFlowDialogSuccessMessage, null);
					}
				}), taskException => {
					// Runs when the queued task itself fails, rather than a project step.
					studioUiService.UnlockStudio();
					studioUiService.ShowErrorDialog(taskException, null);
				});
			});
		}
		#endregion

		#region private
		private static void DoEnablePspDataFlow(
			DesignerContext designerContext, string[] repositoryPaths, bool enabled, Action<Exception> callback)
		{
			// The completion callbacks update count and failed under this lock, so exactly one of
			// them can raise the final report.
			object mutex = new object();
			var workspaceService = designerContext.GetService<IWorkspaceService>();

			int count = repositoryPaths.Length;
			bool failed = false;
			// An empty path array reports success at once, and the loop below does nothing.
			if (count == 0 && callback != null) callback(null);
			foreach (var repPath in repositoryPaths) {
				var project = new ProjectModel(designerContext) { RepositoryPath = repPath };
				workspaceService.RefreshProjectAsync(project, true, (Exception exception) => {
					if (exception != null) {
						lock (mutex) {
							// Only the first failure reaches the callback. A failed refresh does
							// not decrement count, so later successes can never report null after
							// it.
							if (!failed && callback != null) callback(exception);
							failed = true;
						}
						return;
					}
					var scriptService = designerContext.GetService<IScriptService>();
					scriptService.UpdatePspDataFlowAsync(project, enabled, () => {
						// PSPDataFlowの更新で対象のスクリプトが更新されてないなら処理を終了する
						if (!project.IsModified) {
							lock (mutex) {
								count--;
								if (count == 0 && !failed && callback != null) callback(null);
							}
							return;
						}

						// スクリプトプロジェクトを保存
						workspaceService.SaveProjectAsync(
							project, designerContext.StudioContext.IsTeamDevelopmentEnabled, ex => {
								lock (mutex) {
									// The count is decremented before the error check, but an
									// error still blocks any later success report because failed
									// is set.
									count--;

									if (ex != null) {
										if (!failed && callback != null) callback(ex);
										failed = true;
										return;
									}
									if (count == 0 && !failed && callback != null) callback(null);
								}
							});
					});
				});
			}
		}
		#endregion
	}
}
