/*
 * Keeps an input-side schema tree for one relation in step with the component the relation comes
 * from. The constructor subscribes to name, constraint and schema events on that source component,
 * then picks one of three setup paths. A mapper source mirrors its mapping document's output
 * schema. An editable source binds the root element both ways to the component's bound output
 * schema. Any other source just loads its schema text. Edits are written back as serialized schema
 * text, either into the matching output constraint for script components or into the component's
 * edited output schema, and OnDispose undoes the constructor's subscriptions.
 */
using System;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using static Sollador.DataSpider.WebStudio.Mapper.Models.MappingIOModel;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Models.IO;
using SchemaSerializer=Sollador.DataSpider.WebStudio.Mapper.Models.Schema.SchemaSerializer;


namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
	public class InputSchemaModel : SchemaBaseModel
	{
		/// <summary>
		/// FromModel is the upstream component, FromName selects which of its outputs this schema
		/// follows, and ToName is exposed as XmlInputKey.
		/// </summary>
		private readonly RelationModel relation;

		/// <summary>
		/// Raised for both component renames and FromName changes; the empty delegate lets it be
		/// invoked without a null check.
		/// </summary>
		public event ValueChangedEventHandler<string> NameChanged = delegate { };

		public InputSchemaModel(RelationModel relation)
			: base(new SchemaNodeModelFactory(InputOutput.Input))
		{
			this.relation = relation;

			this.relation.FromModel.Fields[ComponentModel.KeyName].FieldValueChanged += OnInputComponentNameFieldValueChanged;

			// origin 컴포넌트에서 입력 파라미터 스키마가 변경된 경우.
			this.relation.FromModel.OutputValueConstraintsUpdated += OnOutputValueConstraintsUpdated;

			// origin 컴포넌트에서 입력 파라미터 이름이 변경된 경우.
			if (relation.FromModel.ComponentName == "ScriptOriginComponent")
			{
				relation.FieldValueChanged += OnRelationFieldValueChanged;
			}

			RootElementUpdated += OnRootElementUpdated;

			// Loads the default schema text first as a baseline; in the editable path this
			// RootElement seeds the bound schema when the component has none yet.
			if (!String.IsNullOrEmpty(relation.FromModel.DefaultOutputSchema))
			{
				SetSchema(relation.FromModel.DefaultOutputSchema);
			}

			// The mapper check comes first, so a mapper source takes this path even if it reports
			// CanEditSchema.
			if (relation.FromModel is VariableProcessingComponentModel)
			{

				SetSchemaComponent_InputComponentIsMapper();
			}
			else if (relation.FromModel.CanEditSchema)
			{
				SetSchemaComponent_InputCanEditSchema();
			}
			else
			{
				SetSchemaComponent_InputCannotEditSchema();
			}
		}

		public override void OnDispose()
		{
			base.OnDispose();

			relation.FromModel.Fields[ComponentModel.KeyName].FieldValueChanged -= OnInputComponentNameFieldValueChanged;
			relation.FromModel.OutputValueConstraintsUpdated -= OnOutputValueConstraintsUpdated;
			if (relation.FromModel.ComponentName == "ScriptOriginComponent")
			{
				relation.FieldValueChanged -= OnRelationFieldValueChanged;
			}
			RootElementUpdated -= OnRootElementUpdated;
			if (relation.FromModel is VariableProcessingComponentModel)
			{
				// Same cast chain as SetSchemaComponent_InputComponentIsMapper, reaching the
				// document whose RootElementUpdated handler was added there.
				MappingDocumentModel mappingDocument = ((MappingModel)((VariableProcessingComponentModel)relation.FromModel).MappingModel).MappingDocument;
				mappingDocument.OutputSchema.RootElementUpdated -= OnOutputSchemaRootElementUpdated;
			}
			// Removed even when the editable path never added it; removing an absent handler from
			// a C# event has no effect.
			relation.FromModel.BoundOutputSchemaUpdated -= OnBoundOutputSchemaUpdated;
		}

		#region Modifying schema commons

		/// <summary>
		/// With a FromName, the matching key is sought in NewValues first and then in OldValues;
		/// without one the default XML output is used, and finding nothing clears the root.
		/// </summary>
		private void OnOutputValueConstraintsUpdated(object sender, IOValueConstraintEventArgs e)
		{
			IOValueConstraint ioValueConstraint;
			if (relation.FromName != null)
			{
				ioValueConstraint = e.NewValues.FirstOrDefault(value => value.Key == relation.FromName) ??
					e.OldValues.FirstOrDefault(value => value.Key == relation.FromName);
			}
			else
			{
				ioValueConstraint = relation.FromModel.DefaultXmlOutput;
			}

			if (ioValueConstraint != null)
			{
				SetIOValueConstraint(ioValueConstraint);
			}
			else
			{
				RootElement = null;
			}
		}
		#endregion

		#region Modifying schema : input component is mapper

		/// <summary>
		/// Unbinds any existing root from the mapper's root, replaces RootElement with an
		/// input-direction copy, binds the two, then follows later root replacements in the mapping
		/// document.
		/// </summary>
		private void SetSchemaComponent_InputComponentIsMapper()
		{
			VariableProcessingComponentModel mapperModel = (VariableProcessingComponentModel)relation.FromModel;
			MappingDocumentModel mappingDocument = ((MappingModel)mapperModel.MappingModel).MappingDocument;

			var mapperOutputRootElement = mappingDocument.OutputSchema.RootElement;
			if (mapperOutputRootElement != null)
			{
				if (RootElement != null)
				{
					mapperOutputRootElement.UnbindMutual(RootElement);
				}
				RootElement = new SchemaElementModel(mapperOutputRootElement, InputOutput.Input);
				BindMutual(mapperOutputRootElement);
			}
			mappingDocument.OutputSchema.RootElementUpdated += OnOutputSchemaRootElementUpdated;
		}
		#endregion

		#region Modifying schema : input component can edit schema

		/// <summary>
		/// When the component has schema text, it is parsed into the bound model and written back.
		/// The bound model then seeds RootElement, or an existing RootElement seeds the bound model
		/// instead.
		/// </summary>
		private void SetSchemaComponent_InputCanEditSchema()
		{
			var schemaFromComponent = GetOutputSchemaFromInputComponent();
			if (!String.IsNullOrEmpty(schemaFromComponent))
			{
				relation.FromModel.SetBoundOutputSchemaModel(relation.FromName, ParseSchema(schemaFromComponent));
				SetOutputSchemaToInputComponent(schemaFromComponent);
			}

			if (relation.FromModel.GetBoundOutputSchemaModel(relation.FromName) != null)
			{ // Synchronized Output Schema 가 존재하는 경우에는 그것을 기준으로 RootElement 필드를 초기화한다.
				CopySynchronizedOutputSchemaToRootElement((SchemaElementModel)relation.FromModel.GetBoundOutputSchemaModel(relation.FromName));
				BindMutual((SchemaElementModel)relation.FromModel.GetBoundOutputSchemaModel(relation.FromName));
			}
			else if (RootElement != null)
			{ // Synchronized Output Schema 가 없으나 RootElement가 있는 경우에는 RootElement를 기준으로 Synchronized Output Schema의 스키마를 초기화한다.
				CopyRootElementToSynchronizedOutputSchema();
				BindMutual((SchemaElementModel)relation.FromModel.GetBoundOutputSchemaModel(relation.FromName));
			}

			relation.FromModel.BoundOutputSchemaUpdated += OnBoundOutputSchemaUpdated;
		}

		/// <summary>
		/// Only changes to the FromName field are forwarded; other relation fields are ignored.
		/// </summary>
		private void OnRelationFieldValueChanged(IField field, FieldValueChangedEventArgs e)
		{
			if (field.Name == RelationModel.KeyFromName)
			{
				NameChanged(this, new ValueChangedEventArgs<String>((string)e.OldValue, (string)e.NewValue));
			}
		}

		private void OnBoundOutputSchemaUpdated(object sender, BoundSchemaUpdatedEventArgs args)
		{
			// The component can hold bound schemas for several outputs, so updates for other keys
			// are skipped.
			if (args.Key != relation.FromName) return;

			// UnbindMutual pairs the old schema with the current RootElement, so it is skipped
			// when there is no root.
			if (args.OldValue != null && RootElement != null)
			{
				UnbindMutual((SchemaElementModel)args.OldValue);
			}

			if (args.NewValue != null)
			{
				CopySynchronizedOutputSchemaToRootElement((SchemaElementModel)args.NewValue);
				BindMutual((SchemaElementModel)args.NewValue);
			}
		}

		private void CopySynchronizedOutputSchemaToRootElement(SchemaElementModel synchronizedTargetOutputSchema)
		{
			RootElement = new SchemaElementModel(synchronizedTargetOutputSchema, InputOutput.Input);
		}
		#endregion

		#region Modifying schema : input component cannot edit schema

		/// <summary>
		/// No binding is made here; the schema is loaded once, and empty text leaves no root.
		/// </summary>
		private void SetSchemaComponent_InputCannotEditSchema()
		{
			string schemaFromComponent = GetOutputSchemaFromInputComponent();
			if (!String.IsNullOrEmpty(schemaFromComponent))
			{
				SetSchema(schemaFromComponent);
			}
			else
			{
				RootElement = null;
			}
		}
		#endregion

		#region Modifying schema 

		/// <summary>
		/// Script components keep one schema per output in OutputValueConstraints keyed by
		/// FromName. A missing entry yields "", which callers treat as no schema; other components
		/// return DefaultOutputSchema.
		/// </summary>
		private string GetOutputSchemaFromInputComponent()
		{
			if (relation.FromModel.ComponentName == "ScriptOriginComponent" || relation.FromModel.ComponentName == "ScriptCallComponent")
			{
				var ioValueConstraint = relation.FromModel.OutputValueConstraints.Find(cons => cons.Key == relation.FromName);
				if (ioValueConstraint == null)
				{
					return "";
				}
				return ioValueConstraint.Schema;
			}
			return relation.FromModel.DefaultOutputSchema;
		}

		/// <summary>
		/// Moves the binding from the mapper's old root to its new one, rebuilding RootElement as
		/// an input-direction copy.
		/// </summary>
		private void OnOutputSchemaRootElementUpdated(object sender, SchemaRootElementEventArgs e)
		{
			if (e.OldValue != null)
			{
				UnbindMutual(e.OldValue);
			}

			if (e.NewValue != null)
			{
				CopySynchronizedOutputSchemaToRootElement(e.NewValue);
				BindMutual(e.NewValue);
			}
		}

		/// <summary>
		/// Callers invoke this only when RootElement is non-null; the bound model is an
		/// output-direction copy of it.
		/// </summary>
		private void CopyRootElementToSynchronizedOutputSchema()
		{
			relation.FromModel.SetBoundOutputSchemaModel(
				relation.FromName, 
				new SchemaElementModel(RootElement, InputOutput.Output)
				);
		}
		#endregion

		#region Public Interface
		public string Name
		{
			get
			{
				// A script origin exposes one parameter per relation, so the parameter name is
				// shown instead of the component name.
				if (relation.FromModel.ComponentName == "ScriptOriginComponent")
				{
					return relation.FromName;
				}
				return relation.FromModel.Name;
			}
		}

		public string ImageUri
		{
			get
			{
				if (relation.FromModel.ComponentName == "ScriptOriginComponent")
				{
					return IoTypeHelper.ToImageUri(IoType.ORIGIN);
				}
				return relation.FromModel.IconUri.OriginalString;
			}
		}

		public override bool CanEditSchema
		{
			get
			{
				return relation.FromModel.CanEditSchema;
			}
		}

		public string XmlInputKey
		{
			get
			{
				return relation.ToName;
			}
		}
		#endregion

		#region Handling schema

		/// <summary>
		/// Write-back on modification is hooked only for non-mapper sources, whose schema text this
		/// model maintains.
		/// </summary>
		private void BindMutual(SchemaElementModel boundOutputSchema)
		{
			boundOutputSchema.BindMutual(RootElement);
			if (!(relation.FromModel is VariableProcessingComponentModel))
			{
				boundOutputSchema.BindTargetModified += OnBoundOutputSchemaModified;
			}
		}

		private void UnbindMutual(SchemaElementModel boundOutputSchema)
		{
			UnbindMutual(boundOutputSchema, RootElement);
		}

		/// <summary>
		/// Takes the root explicitly so OnRootElementUpdated can unbind the previous root after
		/// RootElement has already become null.
		/// </summary>
		private void UnbindMutual(SchemaElementModel boundOutputSchema, SchemaElementModel rootElement)
		{
			boundOutputSchema.UnbindMutual(rootElement);
			if (!(relation.FromModel is VariableProcessingComponentModel))
			{
				boundOutputSchema.BindTargetModified -= OnBoundOutputSchemaModified;
			}
		}

		private void OnBoundOutputSchemaModified(object sender, EventArgs e)
		{
			// Any change to the bound target reserializes the whole root and pushes it to the
			// source component.
			SetOutputSchemaToInputComponent(SchemaSerializer.Serialize(RootElement));
		}

		private void SetOutputSchemaToInputComponent(string schema)
		{
			// For script components a missing constraint means the text is silently dropped.
			if (relation.FromModel.ComponentName == "ScriptOriginComponent" || relation.FromModel.ComponentName == "ScriptCallComponent")
			{
				IOValueConstraint ioValueConstraint = relation.FromModel.OutputValueConstraints.Find(cons => cons.Key == relation.FromName);
				if (ioValueConstraint == null)
				{
					return;
				}
				ioValueConstraint.Schema = schema;
			}
			else
			{
				relation.FromModel.EditedOutputSchema = schema;
			}
		}

		#endregion

		#region Handling exceptions

		private void OnInputComponentNameFieldValueChanged(IField field, FieldValueChangedEventArgs args)
		{
			NameChanged(this, new ValueChangedEventArgs<String>((string)args.OldValue, (string)args.NewValue));
		}
		#endregion

		#region UpdatingRootElement

		/// <summary>
		/// Only editable sources are written to. A new root replaces the bound model and the schema
		/// text; a null root unbinds the old one, clears the bound model and stores empty text.
		/// </summary>
		private void OnRootElementUpdated(object sender, SchemaRootElementEventArgs e)
		{
			if (CanEditSchema && relation.FromModel != null)
			{
				if (RootElement != null)
				{
					relation.FromModel.SetBoundOutputSchemaModel(
						relation.FromName, 
						new SchemaElementModel(RootElement, InputOutput.Output)
						);
					SetOutputSchemaToInputComponent(SchemaSerializer.Serialize(RootElement));
				}
				else
				{
					if (e.OldValue != null)
					{
						// e.OldValue is used because RootElement is already null at this point.
						UnbindMutual((SchemaElementModel)relation.FromModel.GetBoundOutputSchemaModel(relation.FromName), e.OldValue);
					}
					relation.FromModel.SetBoundOutputSchemaModel(relation.FromName, null);
					SetOutputSchemaToInputComponent("");
				}
			}
		}
		#endregion
	}
}
