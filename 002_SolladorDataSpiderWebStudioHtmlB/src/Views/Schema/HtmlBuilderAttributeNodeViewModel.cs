/*
 * Builds an attribute node for the HTML builder's schema tree and gives it code snippet hints for
 * inserting a reference to that attribute. The static factory constructs the node, optionally
 * computes a sorted insert position under the parent and attaches the node there.
 */
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using InputSchemaModel = Sollador.DataSpider.WebStudio.HtmlBuilder.Models.InputSchemaModel;


namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views.Schema
{
	public class HtmlBuilderAttributeNodeViewModel : AttributeIONodeViewModel, IVariableCodeSnippetHintHolder
	{
		
		private readonly ICodeSnippetHint[] codeSnippetHints;
		private VariableCodeSnippetHint variableCodeSnippetHint;

		/// <summary>
		/// index is passed to AddChildNode unchanged unless sort is true, in which case
		/// CalcSortedIndex derives it from the parent.
		/// </summary>
		public static HtmlBuilderAttributeNodeViewModel CreateHtmlBuilderAttributeNode(HtmlBuilderElementNodeViewModel parent, SchemaAttributeModel model, InputSchemaModel schema, int index = -1, bool sort = false)
		{
			HtmlBuilderAttributeNodeViewModel htmlBuilderAttributeNode = new HtmlBuilderAttributeNodeViewModel(parent, model, schema);
			
			if (sort)
			{
				index = CalcSortedIndex(index, parent);
			}
			
			MappingTreeNodeViewModel.AddChildNode(parent, index, htmlBuilderAttributeNode);
			return htmlBuilderAttributeNode;
		}

		private HtmlBuilderAttributeNodeViewModel(MappingTreeNodeViewModel parent, SchemaAttributeModel model, InputSchemaModel schema)
			: base(parent, model)
		{
			// The variable hint is keyed by the schema's XmlInputKey and the attribute. The
			// condition and surrounding-condition hints wrap that same instance, so all three
			// refer to one variable.
			variableCodeSnippetHint = new SchemaAttributeCodeSnippetHint(schema.XmlInputKey, model);
			codeSnippetHints = new ICodeSnippetHint[] { variableCodeSnippetHint, new ConditionCodeSnippetHint(variableCodeSnippetHint), new SurroundingConditionCodeSnippetHint(variableCodeSnippetHint) };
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
