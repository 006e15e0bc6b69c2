/*
 * Mapping document for merge mappings, the kind that reports support for several input schemata.
 * The input schemata live in an ordered container: adding, removing and reordering each change it
 * first and then raise the matching notification with the affected index. The output schema is
 * created in the constructor and stored in a model-reference field that Initialize registers.
 * Removing an input schema also removes from the document's Links every link leaving that schema's
 * elements and their attributes, found by walking the tree recursively. AddLink adds one check
 * before deferring to the base: a root schema element may not feed a loop input handler.
 */
using System;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Resources.Mapper;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
	public class MergeMappingDocumentModel : MappingDocumentModel
	{
		private readonly ContainerModel<InputSchemaModel> inputSchemata = new ContainerModel<InputSchemaModel>();

		public MergeMappingDocumentModel(MappingModel mapping)
			: this(mapping, null)
		{
		}

		public MergeMappingDocumentModel(MappingModel mapping, string id)
			: base(mapping, id)
		{
			OutputSchemaModel outputSchema = new OutputSchemaModel(this);
			// Stores the new output schema in the reference field that Initialize registers;
			// OutputSchema reads it back from the same key.
			this.Fields[KeyOutputSchema].Value = outputSchema;
		}

		protected override void Initialize()
		{
			base.Initialize();
			// The input schema container is added as a child model, next to the field that holds
			// the output schema reference.
			Add(this.inputSchemata);
			AddField(new ModelReferenceField<OutputSchemaModel>(KeyOutputSchema));
		}

		public override ProjectModel Project
		{
			get { return Mapping.Script.ScriptModel.Project; }
		}

		public override InputSchemaModel[] InputSchemata
		{
			get { return this.inputSchemata.Children; }
		}

		public override int InputCount
		{
			get { return this.inputSchemata.ChildCount; }
		}

		public override bool SupportMultipleInput
		{
			get
			{
				// 結合だけ複数の入力をサポートする。
				return true;
			}
		}

		public override OutputSchemaModel OutputSchema
		{
			get
			{
				return (OutputSchemaModel)Fields[KeyOutputSchema].Value;
			}
		}

		/// <summary>
		/// スキーマを追加する。
		/// </summary>
		/// <param name="component">スキーマを保持するコンポーネント。</param>
		/// <param name="documentName">ドキュメント名。</param>
		public override void AddInputSchema(ComponentModel component, string documentName)
		{
			InputSchemaModel schema = new InputSchemaModel(this);
			schema.SetSchemaComponent(component, documentName);
			this.inputSchemata.Add(schema);

			// The new schema sits at the last position, so its index is ChildCount - 1; for
			// example, adding a third schema reports index 2.
			NotifyInputSchemaAdded(schema, inputSchemata.ChildCount - 1);
		}

		/// <summary>
		/// スキーマを削除する。
		/// </summary>
		/// <param name="componentId">削除するスキーマを保持するコンポーネントのID。</param>
		/// <param name="documentName">ドキュメント名。</param>
		public override void RemoveInputSchema(string componentId, string documentName)
		{
			InputSchemaModel schema = GetInputSchema(componentId, documentName);

			// スキーマを削除し、それに関連するLinkを削除する。
			int schemaIndex = this.inputSchemata.IndexOf(schema);
			// The index was taken before this removal so that the notification reports where the
			// schema used to be.
			this.inputSchemata.Remove(schema);

			// Link cleanup walks the schema's tree from its root, so a schema with no root element
			// has nothing to walk.
			if (schema.RootElement != null)
			{
				RemoveOutputLinksOnSchemaElement(schema.RootElement);
			}

			NotifyInputSchemaRemoved(schema, schemaIndex);
		}

		/// <summary>
		/// スキーマの順番を変更する。
		/// </summary>
		/// <param name="srcIndex">移動元のインデックス。</param>
		/// <param name="dstIndex">移動先のインデックス。</param>
		public override void ReorderInputSchema(int srcIndex, int dstIndex)
		{
			InputSchemaModel schema = this.inputSchemata[srcIndex];
			this.inputSchemata.MoveTo(dstIndex, schema);

			// Listeners get only the destination index; for example, moving the schema at 0 to 2
			// reports 2.
			NotifyInputSchemaMoved(schema, dstIndex);
		}

		/// <summary>
		/// Mapping Lineを追加する。
		/// </summary>
		/// <param name="input">追加するLinkの入力。</param>
		/// <param name="output">追加するLinkのターゲット。</param>
		/// <param name="connectorIndex">接続先のコネクタのインデックス。</param>
		/// <param name="layer">追加するLinkが属するレイヤー。</param>
		public override LinkModel AddLink(InputSource input, OutputTarget output, int connectorIndex = 0, LayerModel layer = null)
		{
			// ループ入力ハンドラーの場合は ('input' が SchemaElementModel で root である場合は) 入力を拒否する
			LogicModel logic = output as LogicModel;
			if (logic != null)
			{
				// connectorIndex selects the handler type on the target logic, and both Loop and
				// LoopBase handlers refuse a root element as their source.
				if ((logic.InputTypes[connectorIndex] == HandlerType.Loop) || (logic.InputTypes[connectorIndex] == HandlerType.LoopBase))
				{
					SchemaElementModel sourceElement = input as SchemaElementModel;
					if ((sourceElement != null) && sourceElement.IsRootElement)
					{
						throw new MappingException(MapperStrings.LoopInputHandlerCannotLinkFromRootElement);
					}
				}
			}

			return base.AddLink(input, output, connectorIndex, layer);
		}

		public override SchemaNodeModelFactory CreateSchemaNodeModelFactory(MappingIOModel.InputOutput inputOutput)
		{
			// Only the output side gets the merge-specific node factory; input schemata use the
			// base factory.
			if (inputOutput == MappingIOModel.InputOutput.Output)
			{
				return new MergeOutputSchemaNodeModelFactory(this);
			}
			else
			{
				return base.CreateSchemaNodeModelFactory(inputOutput);
			}
		}

		private void RemoveOutputLinksOnSchemaElement(SchemaElementModel element)
		{
			foreach (var link in element.OutputLinks)
			{
				// Checking Contains first skips links that are no longer in the document's Links.
				if (Links.Contains(link))
				{
					Links.Remove(link);
				}
			}
			foreach (var attr in element.Attributes)
			{
				foreach (var link in attr.OutputLinks)
				{
					if (Links.Contains(link))
					{
						Links.Remove(link);
					}
				}
			}
			foreach (var child in element.Elements)
			{
				// Recurses into each child element so that links from descendants at every depth
				// are removed too.
				RemoveOutputLinksOnSchemaElement(child);
			}
		}

		public override void UpdateInputSchema(ComponentModel component, string documentName)
		{
			GetInputSchema(component.ID, documentName).SetSchemaComponent(component, documentName);
		}

		public override InputSchemaModel GetInputSchema(string componentId, string documentName)
		{
			// Returns the first schema matching both the component ID and the document name, or
			// null when none matches.
			return this.inputSchemata.Children.FirstOrDefault(schema => schema.InputComponent.ID == componentId &&
				schema.KeyName == documentName);
		}
	}
}
