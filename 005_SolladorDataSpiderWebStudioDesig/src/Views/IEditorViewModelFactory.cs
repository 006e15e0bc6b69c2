/*
 * Builds an editor view model from a designer context, the container passed for it and an untyped
 * param.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	using Sollador.DataSpider.WebStudio.Designer.Models;


	using DataSpider.Framework.DataObjects;

	public interface IEditorViewModelFactory
	{
		IEditorViewModel CreateEditorViewModel(DesignerContext designerContext, IEditorViewModelContainer container, object param);
	}
}
