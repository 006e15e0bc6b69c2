using System;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets;
using Sollador.DataSpider.WebStudio.Views;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    /// <summary>
    /// HtmlBuilderComponent의 UI Service를 담당하는 인터페이스.
    /// Component의 Mvvm 정리가 이루어 지기 전까지는, UiService Interface안에 
    /// UI요구사항, Model 요구사항이 동시에 정의 된다.
    /// 
    /// Component가 Mvvm화 된 후에는 UI 요구사항만 남게 되며, 현재의 UiService의 영향을 받는
    /// 모든 코드(인터페이스, 구현체, 참조) 등은 모두 삭제 된다.
    /// </summary>
    public interface IHtmlBuilderUiService : IUiService
    {
        /// <summary>
        /// The factory that creates the wizard in which the code snippet hints are listed.
        /// </summary>
        CodeSnippetWizardFactory CodeSnippetWizardFactory { get; }
        IHighlightPattern[] HighlightPatterns { get; }
        /// <summary>
        /// Opens a dialog for the given component; the result comes back through the callback as a
        /// string instead of a return value, so callers must not expect it when the call returns.
        /// </summary>
        void ShowAddInputDataDialog(DataProcessingCallComponentModel dpComponentModel, Action<string> callback);
    }
}
