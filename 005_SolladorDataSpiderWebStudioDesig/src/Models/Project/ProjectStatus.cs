/*
 * Enumerates three project states: Init, Loading and Loaded.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Models.Project {
	public enum ProjectStatus {
		Init,
		Loading,
		Loaded,
	}
}
