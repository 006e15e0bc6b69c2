/*
 * Wizard page model for choosing the data a code snippet targets. The constructor builds an
 * input-side root node and adds one schema node per relation under it. Title and ImageUri come
 * from the hint. Selection and the generated snippet text are exposed with change notification.
 * Subclasses react to selection through OnSelectedNodeChanged and may override the text
 * properties. The base constructor runs before a subclass constructor, so the relation nodes exist
 * before any children a subclass adds.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets
{
	using System.Collections.Generic;

	using Sollador.DataSpider.Framework.Util;
	using Sollador.DataSpider.WebStudio.Designer.Models.Script;
	using Sollador.DataSpider.WebStudio.Designer.Views;
	using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
	using Sollador.DataSpider.WebStudio.HtmlBuilder.Views.Schema;
	using Sollador.DataSpider.WebStudio.Mapper.Models;
	using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;

	public class SelectCodeSnippetTargetPageViewModel : DesignerBaseViewModel
	{
        private readonly HtmlBuilderContext context;
		private readonly MappingTreeNodeViewModel rootNode;
		private MappingTreeNodeViewModel selectedNode;
		private ICodeSnippetHint hint;
		private string codeSnippetText;

		public SelectCodeSnippetTargetPageViewModel(
            HtmlBuilderContext context,
			IEnumerable<RelationModel> relations,
			ICodeSnippetHint hint)
            : base(context.DesignerContext)
		{
            this.context = context;
			this.hint = hint;
            // The root has to exist before the loop below, because AddInputRelation hands rootNode
            // to each new schema node.
            this.rootNode = MappingTreeNodeViewModel.CreateRootNode(MappingIOModel.InputOutput.Input);
			foreach (var relation in relations)
			{
				AddInputRelation(relation);
			}
		}

		public virtual string Title { get { return hint.Title; } }

		/// <summary>
		/// Empty by default. Subclasses override Description and TargetLabel with page-specific
		/// text.
		/// </summary>
		public virtual string Description { get { return ""; } }

		public virtual string TargetLabel { get { return ""; } }

		public virtual string ImageUri { get { return hint.ImageUri; } }

		/// <summary>
		/// Resolved from the service container on every read; nothing is cached.
		/// </summary>
		public IHighlightPattern[] HighlightPatterns { get { return this.context.ServiceContainer.GetUiService<IHtmlBuilderUiService>().HighlightPatterns; } }

		public string CodeSnippetText
		{
			get
			{
				return codeSnippetText;
			}
			set
			{
				// The equality check means reassigning the same text raises no PropertyChanged.
				if (codeSnippetText == value)
					return;
				codeSnippetText = value;
				NotifyPropertyChanged("CodeSnippetText");
			}
		}

		public MappingTreeNodeViewModel SelectedNode
		{
			get
			{
				return selectedNode;
			}
			set
			{
				// Reference comparison, so selecting the same node instance again neither runs the
				// hook nor notifies.
				if (ReferenceEquals(selectedNode, value))
					return;
				selectedNode = value;
				// The hook runs before SelectedNode is announced. Any CodeSnippetText change the
				// hook makes is therefore notified first.
				OnSelectedNodeChanged(selectedNode);
				NotifyPropertyChanged("SelectedNode");
			}
		}

		public MappingTreeNodeViewModel RootNode
		{
			get
			{
				return this.rootNode;
			}
		}

		protected virtual void OnSelectedNodeChanged(MappingTreeNodeViewModel selectedNode)
		{
		}

		private void AddInputRelation(RelationModel relation)
		{
            // rootNode is passed in and the returned node is not kept. Each relation is wrapped in
            // a new InputSchemaModel.
            HtmlBuilderInputSchemaNodeViewModel.CreateInputSchemaNode(
                this.context, this.rootNode, new InputSchemaModel(relation));
		}
	}
}
