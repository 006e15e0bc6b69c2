/*
 * Enumerates three states: no conflict, a project conflict or a scripts conflict.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Models.Workspace {
	public enum ConflictStatus {
		NoConflict,
		ProjectConflict,
		ScriptsConflict,
	}
}
