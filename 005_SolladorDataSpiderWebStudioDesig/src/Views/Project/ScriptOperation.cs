/*
 * Lists three script operation kinds: deleted, updated or new.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    public enum ScriptOperation
    {
        DELETED,
        UPDATED,
        NEW,
    }
}
