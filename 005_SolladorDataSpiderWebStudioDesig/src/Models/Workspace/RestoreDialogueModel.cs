/*
 * Declares choosing one of several versions and passing the choice as a string to a callback.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.Project;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Workspace {
	public interface RestoreDialogueModel {
		void SelectVersion(VersionInfo[] versionInfos, Action<string> versionSelected);
	}
}
