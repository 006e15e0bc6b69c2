/*
 * Kinds of editor the designer can open: Script, Mapper and HTMLBuilder.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	public enum EditorType
	{
		Script,
		Mapper,
		HTMLBuilder
	}
}
