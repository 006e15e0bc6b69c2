/*
 * Factory that creates a new IEditor and takes no arguments.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	public interface IEditorFactory
	{
		IEditor CreateEditor();
	}
}
