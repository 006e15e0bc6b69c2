/*
 * Names the expansion format choices, with None for no expansion.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    public enum ExpansionFormatType
    {
        None,
        Table,
        SingleSheet,
        Surrounding,
    }
}
