/*
 * Builds each HTML builder editor by loading the content of the HtmlBuilderEditorTemplate data
 * template from HtmlBuilderResources and casting it to HtmlBuilderEditor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Designer.Views;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
	public class HtmlBuilderEditorFactory : IEditorFactory
	{
		public IEditor CreateEditor()
		{
			return (HtmlBuilderEditor)((DataTemplate) HtmlBuilderResources.Resources["HtmlBuilderEditorTemplate"]).LoadContent();
		}
	}
}
