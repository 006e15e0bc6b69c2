/*
 * Enumerates three attribute kinds: Default, Base and Extension.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
	public enum AttributeType {
		Default,
		Base,
		Extension,
	}
}
