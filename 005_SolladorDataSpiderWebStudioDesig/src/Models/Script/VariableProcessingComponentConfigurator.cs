/*
 * Builds variable-processing component models for one fixed mapping type and rewrites their
 * mapping when such a component is copied between scripts. CreateComponentModel picks the
 * component name from the configured MappingType and hands every model the same icon Uri. On copy,
 * PostProcessCopying serialises the original's mapping; for any mapping type other than Variable,
 * it rewrites each reference to an input component so that it names that component's copy in the
 * target script. A reference whose component was not copied is dropped or replaced by the
 * temporary-schema placeholder, depending on the entry. The result is applied to the clone inside
 * an ExecutorFactory BeginInvoke call, followed by schema synchronisation and the finished
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Assertion;
using System.Xml.Linq;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
	public class VariableProcessingComponentConfigurator : ComponentConfigurator
	{
		private readonly DesignerContext context;
		private readonly Uri imageUri;

		private readonly MappingType mappingType;

		/// <summary>
		/// context must be non-null. imageUri must be a relative URI string, otherwise the Uri
		/// constructor throws.
		/// </summary>
		public VariableProcessingComponentConfigurator(DesignerContext context, MappingType mappingType, string imageUri) {
			Assert.NotNull(context, "DesignerContext");
			
			this.context = context;
			this.mappingType = mappingType;
			this.imageUri = new Uri(imageUri, UriKind.Relative);
		}
		
		public Uri IconUri {
			get{ return this.imageUri; }
		}
		
		public string ComponentName {
			get{ return "VariableProcessingComponent"; }
		}
		
		/// <summary>
		/// New field instances are built on every access, so callers can change them without
		/// affecting later calls.
		/// </summary>
		public IField[] Attributes {
			get{ 
				return new IField[]{
					new StringField(ComponentModel.KeyName, ""),
					new StringField(ComponentModel.KeyDescription, "")
				};
			}
		}
		
		public IField[] BaseAttributes {
			get {
				return new IField[]{
					new StringField(VariableProcessingComponentModel.KeyModel, "")
				};
			}
		}
		
		/// <summary>
		/// Layout positions and index start at 0 and every flag starts as false, except Visible,
		/// which starts as true.
		/// </summary>
		public IField[] ExtensionAttributes {
			get {
				return new IField[]{
					new IntField(ComponentModel.KeyLocationX, 0),
					new IntField(ComponentModel.KeyLocationY, 0),
					new IntField(ComponentModel.KeyIndex, 0),
					new BooleanField(ComponentModel.KeyBreakpoint, false),
					new BooleanField(ComponentModel.KeyInPspBlock, false),
					new BooleanField(ComponentModel.KeyInputPspSupported, false),
					new BooleanField(ComponentModel.KeyOutputPspSupported, false),
					new BooleanField(ComponentModel.KeyVisible, true),
					new StringField(ComponentModel.KeyInputGlobalSchemaName, ""),
					new StringField(ComponentModel.KeyOutputGlobalSchemaName, "")
				};
			}
		}
        
		/// <summary>
		/// A null id selects the constructor without an id, and any other value is passed through.
		/// A MappingType other than Document, Variable or Merge leaves ComponentName as the model's
		/// constructor set it.
		/// </summary>
		public ComponentModel CreateComponentModel(ScriptContent script, string id) {
			var targetModel = default (VariableProcessingComponentModel);
			if (id == null) {
				targetModel = new VariableProcessingComponentModel(this.context, script, this.mappingType);
			} else {
				targetModel = new VariableProcessingComponentModel(this.context, script, id, this.mappingType);
			}

			switch (this.mappingType) {
				case MappingType.Document:
					targetModel.ComponentName = "VariableProcessingComponent.dataMapper";	
					break;
				case MappingType.Variable:
					targetModel.ComponentName = "VariableProcessingComponent.variableMapper";	
					break;
				case MappingType.Merge:
					targetModel.ComponentName = "VariableProcessingComponent.mergeMapper";	
					break;
			}
			targetModel.IconUri = this.imageUri;
			
			return targetModel;
		}
		
		public void InitComponentModel(ScriptContent script, ComponentModel model, string id)
		{
		}
		
		public void InitForCopy(ScriptContent sourceScript, ScriptContent targetScript, ComponentModel originalModel, ComponentModel clonedModel)
		{
			// do nothing
		}
		
		public void PostProcessCopying(ScriptContent sourceScript, ScriptContent targetScript, ComponentModel originalModel, ComponentModel clonedModel, System.Action<ComponentModel> finished)
		{
			var originComponent = (VariableProcessingComponentModel) originalModel;
			var clonedVPComponent = (VariableProcessingComponentModel) clonedModel;

			string mapping = originComponent.SerializeDocumentModel();
			// Variable mappings are copied verbatim. The other types are serialised again and
			// their input references are rewritten to point into the target script.
			if (originComponent.MappingType != MappingType.Variable) {
				mapping = ReplaceMappingToCopy(sourceScript, targetScript, originComponent.SerializeDocumentModel());
			}
			
			// Deserialisation, schema synchronisation and the callback run in this order inside
			// one invoked delegate, so finished receives the clone with its mapping already in
			// place. finished may be null.
			ExecutorFactory.Get().BeginInvoke(delegate() {
				clonedVPComponent.DeserializeDocumentModel(mapping);
				clonedVPComponent.SynchronizeSchema();
				if (finished != null) {
					finished(clonedModel);
				}
				
			}, null);
		}
		
		/// <summary>
		/// Does not support
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public OperationPropertyConfigurator CreatePropertyConfigurator(ComponentModel model, bool initializeReferredResource = true)
		{
			return null;
		}
		
		/// <summary>
		/// Expects an XML root holding entry elements keyed by a key attribute. Entries with no key
		/// or with other keys pass through unchanged. For INPUT_ADAPTER "A": if the target holds a
		/// copy of A named "A1", the value becomes "A1"; if A was not copied, it becomes the
		/// temporary-schema placeholder; if the source has no component named A, the value stays
		/// "A".
		/// </summary>
		private string ReplaceMappingToCopy(ScriptContent sourceScript, ScriptContent targetScript, string mapping)
		{
			var document = XDocument.Parse(mapping);
			foreach (var entryElement in document.Root.Elements("entry")) {
				var keyProperty = entryElement.Attribute("key");
				if (keyProperty != null) {
					var key = keyProperty.Value;
					var value = entryElement.Value;
					switch (key) {
						case "MAPPING_DOCUMENT":
							if (string.IsNullOrEmpty(value)) {
								break;
							}
							entryElement.Value = ReplaceMappingDocumentToCopy(sourceScript, targetScript, value);
							break;
							
						case "MAPPING_DOCUMENT_2":
							if (string.IsNullOrEmpty(value)) {
								break;
							}
							entryElement.Value = ReplaceMappingDocument2ToCopy(sourceScript, targetScript, value);
							break;
							
						case "INPUT_ADAPTER":
							if (string.IsNullOrEmpty(value) || value == ScriptStrings.SeriallizerTemporarySchema) {
								break;
							}
							var inputComponent = sourceScript.LookupComponentByName(value);
							if (inputComponent == null) {
								break;
							}
							var clonedInputComponent = targetScript.LookupComponentByCopySourceId(inputComponent.ID);
							if (clonedInputComponent != null) {
								entryElement.Value = clonedInputComponent.Name;								
							} else {
								entryElement.Value = ScriptStrings.SeriallizerTemporarySchema;
							}
							break;
							
						// Splits the value on commas and maps each name to its copy's name. A name
						// with no source component or no copy is dropped, so "A,B" with only A
						// copied as "A1" becomes "A1".
						case "INPUT_ADAPTER_NAMES":
							if (string.IsNullOrEmpty(value)) {
								break;
							}
							var clonedNames = new List<string>();
							var inputAdapterNames = value.Split(',');
							foreach (var inputAdapterName in inputAdapterNames) {
								var sourceInputComponent = sourceScript.LookupComponentByName(inputAdapterName);
								if (sourceInputComponent != null) {
									var targetInputComponent = targetScript.LookupComponentByCopySourceId(sourceInputComponent.ID);
									if (targetInputComponent != null) {
										clonedNames.Add(targetInputComponent.Name);
									}
								}
							}
							entryElement.Value = ArrayUtil.Join(clonedNames.ToArray(), ",");
							break;
							
						default:
							break;
					}
				}
			}
			return document.ToString();
		}
		
		/// <summary>
		/// Each input element is renamed to the name of its component's copy, and removed when
		/// either the source lookup or the copy lookup fails. Input elements without a name
		/// attribute are kept as they are.
		/// </summary>
		private string ReplaceMappingDocumentToCopy(ScriptContent sourceScript, ScriptContent targetScript, string mappingDocument)
		{
//			info - <?xml version="1.0" encoding="UTF-8"?>
//			info - <mapping>
//			info -   <output name="Output" map="output/" null="null" multiple="false" />
//			info -   <variable name="output" type="out-put" />
//			info -   <variable name="input" type="in-put" />
//			info -   <link from="input/" to="output/" />
//			info -   <input name="XFormdeserial2" />
//			info - </mapping>
			
			var document = XDocument.Parse(mappingDocument);
			// The elements are first copied into a list because calling Remove while enumerating
			// Elements lazily could end the loop early.
			foreach (var inputElement in new List<XElement>(document.Root.Elements("input"))) {
				var nameProperty = inputElement.Attribute("name");
				if (nameProperty != null) {
					var inputComponent = sourceScript.LookupComponentByName(nameProperty.Value);
					if (inputComponent != null) {
						var clonedInputComponent = targetScript.LookupComponentByCopySourceId(inputComponent.ID);
						if (clonedInputComponent != null) {
							nameProperty.Value = clonedInputComponent.Name;
						} else {
							inputElement.Remove();
						}
					} else {
						inputElement.Remove();
					}
				}
			}
			
			return document.ToString();
		}
		
		/// <summary>
		/// Adapter names under the inputs element become their copy's name, or the temporary-schema
		/// placeholder when the component was not copied. Names that already equal the placeholder
		/// are left alone.
		/// </summary>
		private string ReplaceMappingDocument2ToCopy(ScriptContent sourceScript, ScriptContent targetScript, string mappingDocument)
		{
//			info -	<?xml version="1.0" encoding="UTF-8"?><designer>
//			info -		<inputs>
//			info -			<adapter resource="/test/xml_document/xml_document.scxml.xml" name="XFormdeserial2" />
//			info -		</inputs>
//			info -	</designer>			
			
			var document = XDocument.Parse(mappingDocument);
			var inputsElement = document.Root.Element("inputs");
			if (inputsElement != null) {
				foreach (var adapterElement in inputsElement.Elements("adapter")) {
					var nameProperty = adapterElement.Attribute("name");
					if (nameProperty != null && nameProperty.Value != ScriptStrings.SeriallizerTemporarySchema) {
						var inputComponent = sourceScript.LookupComponentByName(nameProperty.Value);
						// Unlike the other rewrites, an adapter name with no matching source
						// component fails this assertion instead of being skipped.
						Assert.NotNull(inputComponent, "original input component");
						
						var clonedInputComponent = targetScript.LookupComponentByCopySourceId(inputComponent.ID);
						if (clonedInputComponent != null) {
							nameProperty.Value = clonedInputComponent.Name;
						} else {
							nameProperty.Value = ScriptStrings.SeriallizerTemporarySchema;
						}
					}
				}
				
				return document.ToString();
			}
			// When there is no inputs element, the original string is returned as given, not
			// re-serialised.
			return mappingDocument;
		}
	}
}
