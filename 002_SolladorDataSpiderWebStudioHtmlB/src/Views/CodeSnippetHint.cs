using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Services;
using System;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    /// <summary>
    /// Variable is the default value, so an uninitialised field reads as Variable.
    /// </summary>
    public enum CodeSnippetType
    {
        Variable,
        Loop,
        Condition,
        Html,
    }

    /// <summary>
    /// Code Snippet의 힌트를 정의하는 Interface.
    /// AddCodeSnippetWizard의 TreeView에 필요한 모든 정보와 선택된 Item에 대해
    /// 리스트하는 기능을 제공하여야 한다.
    /// </summary>
    public interface ICodeSnippetHint
    {
        /// <summary>
        /// CodeSnippet의 Type
        /// </summary>
        CodeSnippetType Type { get; }
        /// <summary>
        /// TreeView에 보여질 Title
        /// </summary>
        string Title { get; }
        /// <summary>
        /// TreeView에 보여질 Image
        /// </summary>
        string ImageUri { get; }
        /// <summary>
        /// 선택된 텍스트 정보(Html)으로 부터 해당 CodeSnippetHint에 대한
        /// CodeSnippet을 Parsing하여 구성한다.
        /// </summary>
        /// <param name="targetText"></param>
        /// <returns></returns>
        ICodeSnippet CreateCodeSnippet(string targetText);
        /// <summary>
        /// 선택된 텍스트 정보(Html) 으로 부터 해당 CodeSnippetHint가 실행 가능한지 검사.
        /// </summary>
        /// <param name="targetText"></param>
        /// <returns></returns>
        bool CanExecute(string targetText);
    }

}
