/*
 * Condition-target page that adds a script-variable branch and a component-variable branch under
 * the base root, after the relation nodes. Components contribute only non-File, non-Table output
 * values. When a node carrying a variable hint is selected, its snippet becomes the nested snippet
 * of the shared ConditionCodeSnippet. The code text is then regenerated, unless the snippet still
 * needs settings.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Sollador.DataSpider.WebStudio.Designer.Models.Script;
	using Sollador.DataSpider.WebStudio.HtmlBuilder.Views.Schema;
	using Sollador.DataSpider.WebStudio.Mapper.Models;
	using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
	using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
	using Sollador.DataSpider.WebStudio.Models.IO;
	using Sollador.DataSpider.WebStudio.Resources.Mapper;
	using Models;

	public class SelectConditionCodeSnippetTargetPageViewModel : SelectCodeSnippetTargetPageViewModel
	{
		private ConditionCodeSnippet codeSnippet;
		private MappingTreeNodeViewModel scriptVariableRootNode;
		private MappingTreeNodeViewModel componentVariableRootNode;

		public SelectConditionCodeSnippetTargetPageViewModel(
			HtmlBuilderContext context,
			ScriptContent script,
			IEnumerable<RelationModel> relations,
			ICodeSnippetHint hint,
			ConditionCodeSnippet codeSnippet)
			: base(context, relations, hint)
		{
            this.codeSnippet = codeSnippet;
			// Created after the base constructor has already added the relation nodes to RootNode.
			this.scriptVariableRootNode = this.RootNode.CreateChildNode(MapperStrings.SchemaScriptVariable);
			foreach (var variable in script.Variables)
				AddScriptVariable(variable);

			this.componentVariableRootNode = this.RootNode.CreateChildNode(MapperStrings.SchemaComponentVariable);
			foreach (var component in script.Components)
				AddComponentVariables(component);
		}

		public override string Description { get { return "条件判定処理の対象となるデータを選択して下さい"; } }

		public override string Title { get { return "条件分岐対象の選択"; } }

		public override string TargetLabel { get { return "対象データ"; } }

		protected override void OnSelectedNodeChanged(MappingTreeNodeViewModel selectedNode)
		{
			base.OnSelectedNodeChanged(selectedNode);
			// Nodes without a variable hint, such as the branch group nodes, leave the snippet and
			// the text unchanged.
			if (selectedNode is IVariableCodeSnippetHintHolder)
			{
				var hint = ((IVariableCodeSnippetHintHolder)selectedNode).VariableCodeSnippetHint;
                // The nested snippet is built from an empty target text and replaces any previous
                // nested snippet.
                this.codeSnippet.NestedCodeSnippet = hint.CreateCodeSnippet("");
                // While settings are still required, CodeSnippetText keeps its previous value even
                // though the nested snippet has already changed.
                if (this.codeSnippet.RequireSetting) return;
                this.CodeSnippetText = this.codeSnippet.GenerateCode();
			}
		}

		private void AddScriptVariable(VariableModel variable)
		{
			var model = new MappingVariableModel(MappingIOModel.InputOutput.Input, variable);
			HtmlBuilderVariableNodeViewModel.CreateHtmlBuilderVariableNode(this.scriptVariableRootNode, model);
		}

		private void AddComponentVariables(ComponentModel component)
		{
			// Only values that are neither File nor Table count. For example, a component whose
			// outputs are all Table gets no branch node at all.
			var values = component.OutputValueConstraints.Where(
				c => c.IOType != IoType.File && c.IOType != IoType.Table);
			if (values.Count() == 0)
				return;

			var componentVariableRootNode = this.componentVariableRootNode.CreateChildNode(component.Name);
			componentVariableRootNode.ImageUri = component.IconUri.OriginalString;
			// This loop walks all constraints again and repeats the File/Table filter, so the two
			// filters must be kept identical.
			foreach (var value in component.OutputValueConstraints)
			{
				if (value.IOType == IoType.File || value.IOType == IoType.Table) continue;
				MappingPropertyModel mapped;
				// ComponentName is taken from the new node's Label rather than directly from
				// component.Name.
				mapped = new MappingPropertyModel(MappingIOModel.InputOutput.Input)
				{
					ComponentName = componentVariableRootNode.Label,
					PropertyName = value.Key,
					Type = MappingIOModel.IOTypeToVariableType(value.IOType)
				};
                // Each kept output value becomes a property node under its component's node.
                HtmlBuilderPropertyNodeViewModel.CreateHtmlBuilderPropertyNode(componentVariableRootNode, mapped);
			}
		}
	}
}
