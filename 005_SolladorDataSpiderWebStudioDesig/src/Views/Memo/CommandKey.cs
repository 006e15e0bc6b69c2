/*
 * Lists three command keys: Delete, ColorConfig and Help.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views.Memo
{
    public enum CommandKey
    {
        Delete, ColorConfig, Help
    }
}
