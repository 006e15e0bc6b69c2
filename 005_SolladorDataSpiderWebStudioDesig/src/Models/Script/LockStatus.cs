/*
 * Enumerates four lock states, among them LOCKED_BY_OTHERS and NOT_VERSIONED.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
	public enum LockStatus {
		UNLOCKED,
		LOCKED,
		LOCKED_BY_OTHERS,
		NOT_VERSIONED,
	}
}
