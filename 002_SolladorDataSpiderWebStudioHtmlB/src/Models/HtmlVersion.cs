/*
 * Enumerates the HTML dialects that can be chosen, including XHTML.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    public enum HtmlVersion
    {
        Html4,
        Html5,
        XHtml,
    }
}
