/*
 * Contract for a snippet that produces its code as a string and says whether it needs a setting.
 */
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    public interface ICodeSnippet
    {
        bool RequireSetting { get; }
        string GenerateCode();
    }
}
