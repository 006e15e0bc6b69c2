/*
 * Deserialises a variable mapping document and attaches each parsed input schema to the input
 * schema model of its component. VisitAdapter and VisitArgument set the current component and
 * input document name, and LeaveAdapter and LeaveArgument clear them. AddInputSchema therefore
 * needs to run between a Visit and its matching Leave. Adapters find their component by name,
 * while arguments use the script's origin component.
 */
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
	public class VariableMappingDocumentDeserializeVisitor : MappingDocumentDeserializeVisitor, VariableMappingDocumentVisitor
	{
		private VariableMappingDocumentModel variableMappingDocumentModel;
		private ComponentModel currentComponent;

		public VariableMappingDocumentDeserializeVisitor(VariableMappingDocumentModel mappingDocumentModel)
			: base(mappingDocumentModel)
		{
			variableMappingDocumentModel = mappingDocumentModel;
		}

		public void VisitAdapter(XElement adapter)
		{
			// The adapterName and documentPropertyName attributes are required; a missing one
			// throws at .Value. An unknown name leaves currentComponent as whatever the lookup
			// returns.
			string componentName = adapter.Attribute("adapterName").Value;
			currentInputDocumentName = adapter.Attribute("documentPropertyName").Value;
			currentComponent = mappingDocumentModel.Mapping.Script.LookupComponentByName(componentName);
		}

		public void LeaveAdapter(XElement adapter)
		{
			currentInputDocumentName = null;
			currentComponent = null;
		}

		public void VisitArgument(XElement argument)
		{
			currentInputDocumentName = argument.Attribute("argumentName").Value;
			currentComponent = mappingDocumentModel.Mapping.Script.ScriptOriginComponentModel;
		}

		public void LeaveArgument(XElement argument)
		{
			currentInputDocumentName = null;
			currentComponent = null;
		}

		protected override void AddInputSchema(SchemaElementModel schema, XElement element)
		{
			InputSchemaModel model = null;
			// Outside an adapter or argument, or when no input schema matches the component ID and
			// document name, the parsed schema is unregistered instead of kept.
			if (currentComponent != null)
			{
				model = mappingDocumentModel.GetInputSchema(currentComponent.ID, currentInputDocumentName);
			}
			if (model == null)
			{
				mappingDocumentModel.UnregisterSchema(schema);
			}
			else
			{
				model.SetInitialRootElement(schema);
			}
		}
	}
}
