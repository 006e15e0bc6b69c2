/*
 * Tree node view model for a template variable that also supplies code snippet hints. The
 * constructor wraps the model's variable in one script variable hint and shares that hint with two
 * condition hints. The factory method builds a node and attaches it under the parent.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Services;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views.Schema
{
    ///<summary>
    /// 템플릿의 변수 노드를 나타낸다.
    ///</summary>
    public class HtmlBuilderVariableNodeViewModel : MappingVariableNodeViewModel, IVariableCodeSnippetHintHolder
    {
        /// <summary>
        /// Set once in the constructor and never replaced; the getter returns the array itself, so
        /// callers share it.
        /// </summary>
        private readonly ICodeSnippetHint[] codeSnippetHints;
        private VariableCodeSnippetHint variableCodeSnippetHint;

        public static HtmlBuilderVariableNodeViewModel CreateHtmlBuilderVariableNode(    MappingTreeNodeViewModel parent, MappingVariableModel model, int index = -1)
        {
            HtmlBuilderVariableNodeViewModel node = new HtmlBuilderVariableNodeViewModel( parent, model);
            // The default index of -1 is passed through unchanged, and AddChildNode decides where
            // it goes.
            MappingTreeNodeViewModel.AddChildNode(parent, index, node);
            return node;
        }

        public HtmlBuilderVariableNodeViewModel(    MappingTreeNodeViewModel parent, MappingVariableModel model)
            : base( parent, model)
        {
            // This is built first because both condition hints below take it as input.
            variableCodeSnippetHint = new ScriptVariableCodeSnippetHint(model.Variable);
            codeSnippetHints = new ICodeSnippetHint[] { variableCodeSnippetHint ,new ConditionCodeSnippetHint(variableCodeSnippetHint),new SurroundingConditionCodeSnippetHint(variableCodeSnippetHint) };
        }

        public ICodeSnippetHint[] CodeSnippetHints
        {
            get { return codeSnippetHints; }
        }

        public VariableCodeSnippetHint VariableCodeSnippetHint
        {
            get { return variableCodeSnippetHint; }
        }
    }
}
