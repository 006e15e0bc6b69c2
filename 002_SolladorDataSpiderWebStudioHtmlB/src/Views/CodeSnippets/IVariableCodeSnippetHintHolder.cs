/*
 * Exposes the variable code snippet hint that an implementing object holds, whatever its type.
 */
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets
{
    public interface IVariableCodeSnippetHintHolder
    {
        VariableCodeSnippetHint VariableCodeSnippetHint { get; }
    }
}
