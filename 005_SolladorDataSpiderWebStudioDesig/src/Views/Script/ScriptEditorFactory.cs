/*
 * Creates a new ScriptEditor on every call.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    public class ScriptEditorFactory : IEditorFactory
    {
        public IEditor CreateEditor()
        {
            return new ScriptEditor();
        }
    }
}
