/*
 * Tree node for an output schema whose label and icon come from the schema's output relations.
 * Several relations give a multiple-targets label and no icon, exactly one gives its target
 * component, and none with a root element marks the schema as temporary. A global-schema reference
 * on the attached processing component overrides both, as for input schemas. Because the label
 * depends on the single target, the node keeps that relation and rebinds a field handler on each
 * RelationsChanged; Dispose unbinds it.
 */
using System;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Models.IO;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{

	public class OutputSchemaNodeViewModel : SchemaNodeViewModel
	{
		/// <summary>
		/// Set only while there is exactly one output relation. It remembers which object holds the
		/// field handler so the handler can be detached.
		/// </summary>
		private RelationModel singleRelation;

		public static OutputSchemaNodeViewModel CreateOutputSchemaNode(MappingTreeNodeViewModel parent, OutputSchemaModel model, VariableProcessingComponentModel component)
		{
			var node = CreateOutputSchemaNode(parent, model);
			node.VariableProcessingComponentModel = component;
			return node;
		}

		public static OutputSchemaNodeViewModel CreateOutputSchemaNode(MappingTreeNodeViewModel parent, OutputSchemaModel outputSchema, int index = -1)
		{
			var node = new OutputSchemaNodeViewModel(parent, outputSchema);
			AddChildNode(parent, index, node);
			return node;
		}


		public OutputSchemaNodeViewModel(MappingTreeNodeViewModel parent, OutputSchemaModel outputSchema)
			: base(parent, outputSchema)
		{
			SetupSingleRelation();
			outputSchema.RelationsChanged += OnOutputSchemaRelationsChanged;
		}

		public override void Dispose()
		{
			base.Dispose();
			ClearSingleRelation();
		}

		private OutputSchemaModel OutputSchema
		{
			get { return (OutputSchemaModel)Schema; }
		}

		public bool IsTemporary
		{
			get
			{
				// The cases are: no root and no relations is hidden; a root with no relations is
				// visible but temporary; any relation makes the node visible and not temporary.
				return Schema.RootElement != null && OutputSchema.OutputRelations.Length == 0;
			}
		}

		public override bool IsVisible
		{
			get
			{
				return Schema.RootElement != null || OutputSchema.OutputRelations.Length > 0;
			}
		}

		public override string Label
		{
			get
			{
				if (IsReferringGlobalSchema())
				{
					return GetRawLabel() + "(" + VariableProcessingComponentModel.OutputGlobalSchemaName + ")";
				}
				else
				{
					return GetRawLabel();
				}
			}
		}

		public override string ImageUri
		{
			get
			{
				if (IsReferringGlobalSchema())
				{
					if (IsGlobalSchemaPresent)
					{
						return @"/WebStudio.Mapper;component/Images/global_schema.png";
					}
					else
					{
						return @"/WebStudio.Mapper;component/Images/global_schema_missing.png";
					}
				}

				if (!IsVisible || IsTemporary)
				{
					return "";
				}
				// Past the check above there is at least one relation, because hidden and
				// temporary both mean zero relations, so index 0 below exists.
				if (OutputSchema.OutputRelations.Length > 1)
				{
					return "";
				}
				else
				{
					ComponentModel componentModel = OutputSchema.OutputRelations[0].ToModel;
                    return componentModel.ComponentName == "ReturnComponent"
                               ? IoTypeHelper.ToImageUri(IoType.Xml)
                               : componentModel.IconUri.OriginalString;
				}
			}
			set
			{
				base.ImageUri = value;
			}
		}


		private void OnOutputSchemaRelationsChanged(object sender, EventArgs e)
		{
			SetupSingleRelation();
		}

		private void OnRelatedComponentFieldValueChanged(IField field, FieldValueChangedEventArgs args)
		{
			// Only the field named by ComponentModel.KeyName feeds the label, so other component
			// edits are ignored.
			if (field.Name == ComponentModel.KeyName)
			{
				NotifyPropertyChanged("Label");
			}
		}

		private void OnSingleRelationFieldValueChanged(IField field, FieldValueChangedEventArgs e)
		{
			if (field.Name == RelationModel.KeyToName)
			{
				NotifyPropertyChanged("Label");
			}
		}

		private void SetupSingleRelation()
		{
			// Clearing first drops the handler of the previous relation before a new one is
			// attached. For a ReturnComponent target the label shows the relation's ToName, so the
			// relation is watched; otherwise the component's name is shown, so the component is
			// watched.
			ClearSingleRelation();
			if (OutputSchema.OutputRelations.Length != 1)
			{
				return;
			}

			singleRelation = OutputSchema.OutputRelations[0];
			if (singleRelation.ToModel.ComponentName == "ReturnComponent")
			{
				singleRelation.FieldValueChanged += OnSingleRelationFieldValueChanged;
			}
			else
			{
				singleRelation.ToModel.FieldValueChanged += OnRelatedComponentFieldValueChanged;
			}
		}

		private void ClearSingleRelation()
		{
			if (singleRelation == null || singleRelation.ToModel == null)
			{
				return;
			}
			
			// This branch must match SetupSingleRelation so the handler is removed from the same
			// object it was added to. That holds only while the target's ComponentName is
			// unchanged since setup.
			if (singleRelation.ToModel.ComponentName == "ReturnComponent")
			{
				singleRelation.FieldValueChanged -= OnSingleRelationFieldValueChanged;
			}
			else
			{
				singleRelation.ToModel.FieldValueChanged -= OnRelatedComponentFieldValueChanged;
			}
			singleRelation = null;
		}

		private string GetRawLabel()
		{
			// Reaching past this check implies at least one relation, for the same reason as in
			// ImageUri.
			if (!IsVisible || IsTemporary)
			{
				return TemporarySchemaLabel;
			}

			if (OutputSchema.OutputRelations.Length > 1)
			{
				return MapperStrings.SerializerMultipleOutputTargets;
			}

			ComponentModel outputComponent = OutputSchema.OutputRelations[0].ToModel;
            // ReturnComponent targets are labeled by the relation's ToName, and other targets by
            // the component's Name.
            return outputComponent.ComponentName == "ReturnComponent"
                       ? OutputSchema.OutputRelations[0].ToName
                       : outputComponent.Name;
		}

        private bool IsReferringGlobalSchema()
        {
            if (VariableProcessingComponentModel == null)
            {
                return false;
            }
            else
            {
                return VariableProcessingComponentModel.OutputGlobalSchemaName.Length > 0;
            }
        }
	}
}
