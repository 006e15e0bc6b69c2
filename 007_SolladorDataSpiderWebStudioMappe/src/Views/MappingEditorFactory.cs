/*
 * Creates the mapping editor control and binds its layer items and edit target to the editor's
 * data context, which is bound later.
 */
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Designer.Views;

namespace Sollador.DataSpider.WebStudio.Mapper.Views
{
    public class MappingEditorFactory : IEditorFactory
    {
        public IEditor CreateEditor()
        {
            var editor = new MappingEditor();
            // The binding has no source, so it resolves against the editor's inherited
            // DataContext; the property name must exist on that context's view model.
            editor.SetBinding(MappingEditor.LayerItemsProperty, new Binding("LayerCanvasViewModels"));
            // TwoWay, so changing the edit target in the editor writes it back to the view model
            // as well as reading it.
            editor.SetBinding(MappingEditor.EditTargetProperty, new Binding("EditTarget") { Mode = BindingMode.TwoWay });
            return editor;
        }
    }
}
