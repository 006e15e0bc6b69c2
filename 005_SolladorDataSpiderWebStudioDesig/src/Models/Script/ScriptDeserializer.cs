/*
 * Builds a ScriptContent from script XML, given either as a string or as an already parsed
 * XDocument. The script is loaded in a fixed order: script-level settings first, then variables,
 * then components, then relations, then validation and post-load hooks. The asynchronous path
 * hands a DeserializeTask to the executor and reports the outcome through a callback. The
 * synchronous path runs the same task on the caller's thread. Each component is built by the
 * configurator registered under a name derived from its type attribute and its extension or base
 * data. References to models that do not exist yet are deferred through ModelsIDResolver.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Designer;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {

  /// <summary>
  /// Entry point that turns script XML into models for the DesignerContext it was created with. The
  /// actual work happens in the nested DeserializeTask.
  /// </summary>
  public class ScriptDeserializer {
    /// <summary>
    /// Shared by every task this instance creates; each task wraps it in a fresh
    /// DeserializerContext.
    /// </summary>
    private readonly DesignerContext context;

    /// <summary>
    /// ScriptDeserializer 클래스의 생성자입니다.
    /// </summary>
    public ScriptDeserializer(DesignerContext context) {
      // A null context fails here, at construction, rather than later inside a task.
      Assert.NotNull(context, "DesignerContext");
      this.context = context;
    }

    /// <summary>
    /// Parses the string and delegates to the XDocument overload, so malformed XML throws on the
    /// calling thread before any task is queued.
    /// </summary>
    public void Deserialize(ScriptContent script, string xml, Action<ScriptDeserializeResult> finished) {
      XDocument document = null;
      using (TextReader reader = new StringReader(xml)) {
        document = XDocument.Load(reader);
      }

      Deserialize(script, document, finished);
    }

    /// <summary>
    /// Returns as soon as the task is queued. The result arrives only through the finished
    /// callback, carrying either success or the exception handed to HandleException.
    /// </summary>
    public void Deserialize(ScriptContent script, XDocument document, Action<ScriptDeserializeResult> finished) {
      DeserializeTask task = new DeserializeTask(context, script, document);
      // Unwraps the event argument so the caller receives the ScriptDeserializeResult directly.
      task.Finished += (s, e) => finished(e.Arg);
      ExecutorFactory.Get().BeginInvoke(task);
    }

    /// <summary>
    /// Same parsing as the asynchronous overload, but the load happens before this call returns.
    /// </summary>
    public void DeserializeSync(ScriptContent script, string xml) {
      XDocument document = null;
      using (TextReader reader = new StringReader(xml)) {
        document = XDocument.Load(reader);
      }

      DeserializeSync(script, document);
    }

    /// <summary>
    /// Runs the task on the calling thread, so an exception thrown by Run propagates to the caller
    /// instead of being wrapped in a result.
    /// </summary>
    public void DeserializeSync(ScriptContent script, XDocument document) {
      using (DeserializeTask task = new DeserializeTask(context, script, document)) {
        task.Run();
      }
    }

    /// <summary>
    /// Returns the text of the first property whose key equals the variable name, or null when none
    /// matches. On null the caller leaves the variable's TestArgValue unchanged. Every property
    /// element must carry a key attribute, otherwise reading its Value throws a
    /// NullReferenceException.
    /// </summary>
    private static string GetTestArgumentValue(XElement testArgumentValues, string variableName) {
      foreach (XElement property in testArgumentValues.Elements(ScriptXml.TagNameProperty)) {
        if (variableName == property.Attribute("key").Value) {
          return property.Value;
        }
      }
      return null;
    }

    /// <summary>
    /// Builds one component in this order: look up the configurator, create the model, copy the
    /// configured fields, apply the default output schema and bracket end-line flows, apply the
    /// per-type handling, then apply loop logging properties. inputSchemaMap maps variable names to
    /// XML schema text and is filled from the variables beforehand.
    /// </summary>
    private static ComponentModel DeserializeComponentModel(DeserializerContext context, XElement memento, Dictionary<string, string> inputSchemaMap) {
      string id = memento.Attribute(ScriptXml.AttributeNameId).Value;
      // The derived name, not the raw type attribute, selects the configurator, e.g. a
      // SubprocedureComponent with a simple group type resolves to "SubprocedureComponent.simple".
      string componentName = GetComponentName(memento);
      IComponentConfiguratorService service = context.DesignerContext.GetService<IComponentConfiguratorService>();
      ComponentConfigurator config = service.GetComponentConfig(componentName);
      // An unknown component name throws; Run catches this, alerts the user and skips the
      // component.
      if (config == null) {
        throw new ArgumentException("ComponentConfig not found. componentName=" + componentName);
      }
      ComponentModel model = config.CreateComponentModel(context.Script, id);
      DeserializeModel(model, memento, config.Attributes, config.BaseAttributes, config.ExtensionAttributes);

      XElement baseMemento = memento.Element(ScriptXml.TagNameBase);

      XElement extensionMemento = memento.Element(ScriptXml.TagNameExtension);
      if (extensionMemento != null) {
        // Only a non-empty defaultOutputSchema overrides EditedOutputSchema. An empty or absent
        // element leaves the value set by the configurator.
        XElement elemDefaultOutputSchema = extensionMemento.Element("defaultOutputSchema");
        if (elemDefaultOutputSchema != null && !string.IsNullOrEmpty(elemDefaultOutputSchema.Value)) {
          model.EditedOutputSchema = elemDefaultOutputSchema.Value;
        }
      }

      // Each endLineSourceComps entry holds the ID of a component whose process flow leads into
      // this bracket's end model. The source may not be loaded yet, so the flow is added through
      // the resolver once a model with that ID exists. When the source is itself a bracket, the
      // flow starts from that bracket's end model instead.
      if (model is BracketComponentModel) {
        BracketComponentModel start = (BracketComponentModel)model;
        BracketEndModel bracketEnd = start.EndModel;
        XElement endLineSourceComps = extensionMemento.Element("endLineSourceComps");
        if (endLineSourceComps != null) {
          foreach (XElement sourceComp in endLineSourceComps.Elements("entry")) {
            string sourceId = sourceComp.Value;
            context.ModelsIDResolver.Register(sourceId, delegate {
              ComponentModel source = context.Script.LookupComponent(sourceId);
              if (source is BracketComponentModel) {
                context.Script.AddProcessFlow(((BracketComponentModel)source).EndModel, bracketEnd);
              } else {
                context.Script.AddProcessFlow(source, bracketEnd);
              }
            });
          }
        }
      }

      // Matches against the derived name, so suffixed names such as
      // "ConditionalLoopComponent.simple" fall through every case here.
      switch (componentName) {
        case "ScriptOriginComponent":
          if (baseMemento != null) {
            XElement elemTransactionAttribute = baseMemento.Element("txAttr");
            if (elemTransactionAttribute != null) {
              // int.Parse throws a FormatException on non-integer text, and that failure skips the
              // whole component.
              context.Script.TransactionAttribute = int.Parse(elemTransactionAttribute.Value);
            }

            // XML-typed outputs of the origin take their schema from the input variable with the
            // same key. This works only because Run loads variables before components.
            foreach (var output in model.OutputValueConstraints) {
              if (output.IOType == Sollador.DataSpider.WebStudio.Models.IO.IoType.Xml && inputSchemaMap.ContainsKey(output.Key)) {
                output.Schema = inputSchemaMap[output.Key];
              }
            }
          }
          break;

        case "ForeachDataProcessingCallComponent" :
        case "DataProcessingCallComponent":
          // Only property keys containing "::" are collected. They are grouped by
          // PropertyField.KeyName, and within each group they are keyed by AttributeName. A
          // repeated AttributeName in one group makes Dictionary.Add throw an ArgumentException.
          XElement operMemento = baseMemento.Element("operationProperties");
          if (operMemento != null) {
            Dictionary<string, Dictionary<string, PropertyField>> propertyFieldGroupMap =
                new Dictionary<string, Dictionary<string, PropertyField>>();
            foreach (var propertyMemento in operMemento.Elements(ScriptXml.TagNameProperty)) {
              string key = propertyMemento.Attribute("key").Value;
              if (key.Contains("::")) {
                PropertyField propertyField = new PropertyField(key, propertyMemento.Value);
                if (!propertyFieldGroupMap.ContainsKey(propertyField.KeyName)) {
                  propertyFieldGroupMap.Add(propertyField.KeyName,
                      new Dictionary<string, PropertyField>());
                }
                propertyFieldGroupMap[propertyField.KeyName].Add(propertyField.AttributeName, propertyField);
              }
            }

            // Each group becomes a single Property that replaces any property of the same name
            // already present on the model.
            foreach (var propertyFieldGroup in propertyFieldGroupMap.Values) {
              Property prop = PropertyUtil.CreateProperty(propertyFieldGroup);
              if (model.HasProperty(prop.Name)) {
                model.RemoveProperty(prop.Name);
              }
              model.AddProperty(prop);
            }
          }
          model.UpdateSupportsPspInfoSync();
          break;

        case "LaunchComponent":
          // Every child element of args contributes its text in document order. A missing args
          // element yields an empty list.
          XElement elemArgs = baseMemento.Element("args");
          List<string> argList = new List<string>();
          if (elemArgs != null) {
            foreach (var elemArg in elemArgs.Elements()) {
              argList.Add(elemArg.Value);
            }
          }
          model.Fields["ARG"].Value = argList;
          break;

        case "ScriptCallComponent":
          XElement elemProjectName = baseMemento.Element("projectName");
          // A missing or empty projectName means the called script is in the same project, so
          // scriptName goes to a different field than in the cross-service case.
          if (elemProjectName == null || string.IsNullOrEmpty(elemProjectName.Value)) {
            model.Fields["sameProject"].Expression = "true";
            model.Fields["scriptNameInProject"].Expression = baseMemento.Element("scriptName").Value;
          } else {
            model.Fields["sameProject"].Expression = "false";
            model.Fields["serviceName"].Expression = elemProjectName.Value;
            model.Fields["scriptNameInService"].Expression = baseMemento.Element("scriptName").Value;
          }

          // The element may be absent; GetScriptParamValue then returns an empty string for every
          // input.
          XElement scriptParamElement = baseMemento.Element("scriptParam");

          XElement elemInputTypes = extensionMemento.Element("inputTypes");
          if (elemInputTypes != null) {
            List<string> inputKeyNames = new List<string>();
            List<string> inputVariableTypes = new List<string>();
            List<string> inputVariableValues = new List<string>();
            // The three lists stay index-aligned, so entry i of each describes the same input
            // variable. For example, two properties yield two names, two types and two values, the
            // values looked up by name in scriptParam.
            foreach (var elemProperty in elemInputTypes.Elements(ScriptXml.TagNameProperty)) {
              string keyName = elemProperty.Attribute("key").Value;
              inputKeyNames.Add(keyName);
              inputVariableTypes.Add(elemProperty.Value);
              inputVariableValues.Add(GetScriptParamValue(scriptParamElement, keyName));
            }
            ((StringListField)model.Fields[ScriptCallComponentModel.KeyInputVariableName]).TypedValue = inputKeyNames;
            ((StringListField)model.Fields[ScriptCallComponentModel.KeyInputVariableType]).TypedValue = inputVariableTypes;
            ((StringListField)model.Fields[ScriptCallComponentModel.KeyInputVariableValue]).TypedValue = inputVariableValues;
          }

          XElement elemOutputTypes = extensionMemento.Element("outputTypes");
          if (elemOutputTypes != null) {
            List<string> outputKeyNames = new List<string>();
            List<string> outputVariableTypes = new List<string>();
            // Output names and types are kept index-aligned in the same way as the inputs, but
            // outputs carry no value list.
            foreach (var elemProperty in elemOutputTypes.Elements(ScriptXml.TagNameProperty)) {
              string keyName = elemProperty.Attribute("key").Value;
              outputKeyNames.Add(keyName);
              outputVariableTypes.Add(elemProperty.Value);
            }

            ((StringListField)model.Fields[ScriptCallComponentModel.KeyOutputVariableName]).TypedValue = outputKeyNames;
            ((StringListField)model.Fields[ScriptCallComponentModel.KeyOutputVariableType]).TypedValue = outputVariableTypes;
          }
          break;
      }

      // Loop components copy the change-log, output-log and log-level settings from extension
      // elements into their simple properties. An absent element leaves that property unchanged.
      if (model is LoopComponentModel) {
        LoopComponentModel loopModel = (LoopComponentModel)model;
        XElement elemChangeLogConfig = extensionMemento.Element(LoopComponentModel.KeyChangeLogConfig);
        if (elemChangeLogConfig != null) {
          ((SimpleProperty)loopModel.GetProperty(LoopComponentModel.KeyChangeLogConfig)).Value = elemChangeLogConfig.Value;
        }

        XElement elemOutputLog = extensionMemento.Element(LoopComponentModel.KeyOutputLog);
        if (elemOutputLog != null) {
          ((SimpleProperty)loopModel.GetProperty(LoopComponentModel.KeyOutputLog)).Value = elemOutputLog.Value;
        }

        XElement elemLogLevel = extensionMemento.Element(LoopComponentModel.KeyLogLevel);
        if (elemLogLevel != null) {
          ((SimpleProperty)loopModel.GetProperty(LoopComponentModel.KeyLogLevel)).Value = elemLogLevel.Value;
        }
      }

      return model;
    }

    /// <summary>
    /// Copies configured fields from three places: direct children of the memento for attributes,
    /// children of base for baseAttributes, and children of extension for extensionAttributes. A
    /// null array or a missing section is skipped, and a field without a matching element keeps its
    /// current value.
    /// </summary>
    private static void DeserializeModel(DataModel model, XElement memento, IField[] attributes,
        IField[] baseAttributes, IField[] extensionAttributes) {

      if (attributes != null) {
        foreach (IField field in attributes) {
          XElement attributeElement = memento.Element(field.Name);
          if (attributeElement != null) {
            DeserializeField(model, field.Name, attributeElement);
          }
        }
      }

      XElement baseMemento = memento.Element(ScriptXml.TagNameBase);
      if (baseMemento != null && baseAttributes != null) {
        foreach (var field in baseAttributes) {
          XElement attributeElement = baseMemento.Element(field.Name);
          if (attributeElement != null) {
            DeserializeField(model, field.Name, attributeElement);
          }
        }
      }

      XElement extensionMemento = memento.Element(ScriptXml.TagNameExtension);
      if (extensionMemento != null && extensionAttributes != null) {
        foreach (var field in extensionAttributes) {
          XElement attributeElement = extensionMemento.Element(field.Name);
          if (attributeElement != null) {
            DeserializeField(model, field.Name, attributeElement);
          }
        }
      }
    }

    /// <summary>
    /// A missing type attribute is treated as an empty string, which selects the plain-text branch.
    /// </summary>
    private static void DeserializeField(DataModel model, string fieldName, XElement attributeElement) {
      string type = attributeElement.Attribute(ScriptXml.AttributeNameType) == null ? "" : attributeElement.Attribute(ScriptXml.AttributeNameType).Value;
      // Each child's text is quoted and the results are joined with commas. For example, children
      // "a" and "b" produce the expression "a","b" including the quotes.
      if (type == ScriptXml.TypeValueAttributes) {
        model.Fields[fieldName].Expression = string.Join(",",
            ArrayUtil.Convert(attributeElement.Elements(), delegate(XElement elem) {
              return "\"" + elem.Value + "\"";
            }));
        return;
      }
      // Each entry is appended as a separate list entry. The field must implement IListField,
      // otherwise the cast throws.
      if (type == ScriptXml.TypeValueList) {
        foreach (var element in attributeElement.Elements("entry")) {
          ((IListField)model.Fields[fieldName]).AddEntryExpression(element.Value);
        }
        return;
      }
      model.Fields[fieldName].Expression = attributeElement.Value;
    }

    /// <summary>
    /// Returns an empty string rather than null for a missing element or key, so the input value
    /// list always has one entry per input name.
    /// </summary>
    private static string GetScriptParamValue(XElement scriptParamElement, string variableName) {
      if (scriptParamElement == null) {
        return "";
      }

      foreach (var elemProperty in scriptParamElement.Elements(ScriptXml.TagNameProperty)) {
        if (elemProperty.Attribute("key").Value == variableName) {
          return elemProperty.Value;
        }
      }

      return "";
    }

    /// <summary>
    /// Refines the type attribute into the configurator lookup key for three component types. Any
    /// other type, or an unmatched loop or group type, returns the raw type unchanged. Run calls
    /// this a second time for the same memento, so the embedded model of a variable processing
    /// component is parsed twice.
    /// </summary>
    private static string GetComponentName(XElement componentMemento) {
      string name = componentMemento.Attribute(ScriptXml.AttributeNameType).Value;
      if ("ConditionalLoopComponent".Equals(name)) {
        XElement elemExtension = componentMemento.Element("extension");
        if (elemExtension == null) {
          throw new InvalidOperationException("extension element not found.");
        }
        XElement elemConditionalLoopType = elemExtension.Element("loopType");
        if (elemConditionalLoopType == null) {
          throw new InvalidOperationException("loopType is not set.");
        }
        if (elemConditionalLoopType.Value == SimpleLoopComponentModel.LoopTypeSimple) {
          return "ConditionalLoopComponent.simple";
        }
        if (elemConditionalLoopType.Value == ConditionalLoopComponentModel.LoopTypeConditional) {
          return "ConditionalLoopComponent.conditional";
        }
      } else if ("SubprocedureComponent".Equals(name)) {
        XElement elemExtension = componentMemento.Element("extension");
        if (elemExtension == null) {
          throw new InvalidOperationException("extension element not found.");
        }
        XElement elemGroupType = elemExtension.Element("groupType");
        if (elemGroupType == null) {
          throw new InvalidOperationException("groupType is not set.");
        }
        if (elemGroupType.Value == SimpleGroupComponentModel.GroupTypeSimple) {
          return "SubprocedureComponent.simple";
        } else if (elemGroupType.Value == "transactional") {
          return "SubprocedureComponent.transaction";
        }
      } else if ("VariableProcessingComponent".Equals(name)) {
        XElement elemBase = componentMemento.Element("base");
        if (elemBase == null) {
          throw new InvalidOperationException("base element not found.");
        }
        XElement elemModel = elemBase.Element("model");
        if (elemModel == null) {
          throw new InvalidOperationException("model element not found.");
        }

        // The model element's text is itself an XML document whose root holds key/value entry
        // elements.
        using (TextReader reader = new StringReader(elemModel.Value)) {
          XDocument transformMap = XDocument.Load(reader);
          foreach (var elemEntry in transformMap.Root.Elements("entry")) {
            XAttribute keyAttribute = elemEntry.Attribute("key");
            string key = keyAttribute.Value;
            string value = elemEntry.Value;

          // The first entry keyed TYPE decides the name, e.g. a TYPE value of X gives
          // "VariableProcessingComponent.X". Without such an entry the raw name is returned.
          if ("TYPE" == key) {
            name = "VariableProcessingComponent." + value;
            break;
          }
          }
        }
      }

      return name;
    }

    /// <summary>
    /// Creates the relation from its type attribute, fills the configured fields, runs the
    /// configurator's optional hook with the raw memento, then reroutes bracket flows. Any
    /// exception propagates to Run, which alerts the user and skips the relation.
    /// </summary>
    private static RelationModel DeserializeRelationModel(DeserializerContext context, XElement memento) {
      string id = memento.Attribute(ScriptXml.AttributeNameId).Value;
      string type = memento.Attribute(ScriptXml.AttributeNameType).Value;
      RelationType relationType = ComponentModelUtil.ToRelationType(type);
      RelationModel model = new RelationModel(context.DesignerContext, context.Script, relationType, id);

      IRelationConfiguratorService service = context.DesignerContext.GetService<IRelationConfiguratorService>();
      RelationConfigurator config = service.GetRelationConfig(relationType);
      DeserializeModel(model, memento, config.Attributes, config.BaseAttributes, config.ExtensionAttributes);

      if (config.DeserializeHook != null) {
        config.DeserializeHook(context.Script, model, memento);
      }

      AdjustRelationConnectionPoint(context, model);

      return model;
    }

    /// <summary>
    /// A process flow leaving a bracket component is made to start at the bracket's end model, so
    /// flows out of a bracket always leave from its closing end. Other relation types are left as
    /// they are.
    /// </summary>
    private static void AdjustRelationConnectionPoint(DeserializerContext context, RelationModel relation) {
      if ((relation.RelationType == RelationType.ProcessFlow) && (relation.FromModel is BracketComponentModel)) {
        BracketComponentModel bracket = (BracketComponentModel)relation.FromModel;
        BracketEndModel bracketEnd = bracket.EndModel;
        relation.FromID = bracketEnd.ID;
      }
    }

    private static VariableModel DeserializeVariableModel(DeserializerContext context, XElement memento) {
      // The id attribute and the name element are required; a missing one throws and aborts the
      // whole load, because variables are not wrapped in a try block in Run.
      VariableModel model = new VariableModel(context.Script, memento.Attribute(ScriptXml.AttributeNameId).Value);

      XElement elemName = memento.Element("name");
      model.Name = elemName.Value;

      XElement valueMemento = memento.Element(ScriptXml.TagNameBase);
      if (valueMemento != null) {
        // Each child of base sets the field named by the child's local name, so every child must
        // correspond to an existing field.
        foreach (var elem in valueMemento.Elements()) {
          model.Fields[elem.Name.LocalName].Expression = elem.Value;
        }
      }

      XElement extensionMemento = memento.Element(ScriptXml.TagNameExtension);
      if (extensionMemento != null) {
        XElement elemIndex = extensionMemento.Element("index");
        if (elemIndex != null) {
          // The index later decides the order in which variables are added.
          model.Index = int.Parse(elemIndex.Value);
        }
      }

      XElement elemDescription = memento.Element("description");
      if (elemDescription != null) {
        model.Comment = elemDescription.Value;
      }

      return model;
    }

    /// <summary>
    /// Returns the schema text from extension, or null when either element is missing. A null
    /// result keeps the variable out of inputSchemaMap.
    /// </summary>
    private static string GetInputVariableSchema(DeserializerContext context, XElement memento) {
      XElement elemExtension = memento.Element(ScriptXml.TagNameExtension);
      if (elemExtension != null) {
        XElement elemSchema = elemExtension.Element(ScriptXml.TagNameSchema);
        if (elemSchema != null) {
          return elemSchema.Value;
        }
      }
      return null;
    }

    /// <summary>
    /// One load of one document into one script. It is run either by the executor or directly by
    /// DeserializeSync.
    /// </summary>
    private class DeserializeTask : ExecutionTask, IDisposable {
      private readonly DeserializerContext context;
      private readonly XDocument document;

      /// <summary>
      /// Starts with an empty delegate, so raising Finished needs no null check even when nobody
      /// subscribed.
      /// </summary>
      public EventHandler<EventArgs<ScriptDeserializeResult>> Finished = delegate { };

      /// <summary>
      /// DeserializeTask 클래스의 생성자입니다.
      /// </summary>
      public DeserializeTask(DesignerContext designerContext, ScriptContent script, XDocument document) {
        Assert.NotNull(designerContext, "DesignerContext");
        // A fresh DeserializerContext also creates a fresh ModelsIDResolver, which subscribes to
        // the script's component and relation add events.
        this.context = new DeserializerContext(designerContext, script);
        this.document = document;
      }

      /// <summary>
      /// Finish deserializing the script.
      /// </summary>
      public void Run() {
        // Order matters: variables must precede components, which read their schemas, and
        // components must precede relations and the post-load hooks.
        ScriptContent target = context.Script;

        // The root's memento element holds the script-level settings; its extension child is
        // required, since it is dereferenced unconditionally below.
        XElement script = document.Root.Element(ScriptXml.TagNameMemento);
        XElement extensionMemento = script.Element(ScriptXml.TagNameExtension);
        XElement optionMemento = script.Element(ScriptXml.TagNameOption);
        XElement descriptionMemento = script.Element(ScriptXml.TagNameDescription);

        XElement elemCreated = extensionMemento.Element(ScriptXml.TagNameCreated);
        // A missing timestamp element becomes "0" rather than leaving the previous value.
        target.Fields[ScriptContent.KeyCreated].Expression = elemCreated == null ? "0" : elemCreated.Value;

        XElement elemLastUpdated = extensionMemento.Element(ScriptXml.TagNameLastUpdated);
        target.Fields[ScriptContent.KeyLastUpdated].Expression = elemLastUpdated == null ? "0" : elemLastUpdated.Value;

        XElement elemTestArgumentValuesEnabled = extensionMemento.Element(ScriptXml.TagNameTestArgumentValuesEnabled);
        XElement testArgumentValuesMemento = extensionMemento.Element(ScriptXml.TagNameTestArgumentValues);
        // bool.Parse accepts "true" or "false" in any letter case and throws on other text. A
        // false or missing value leaves HasTestArgumentValues as it was instead of clearing it.
        if (elemTestArgumentValuesEnabled != null && bool.Parse(elemTestArgumentValuesEnabled.Value)) {
          target.HasTestArgumentValues = true;
        }

        XElement elemGridSize = extensionMemento.Element(ScriptXml.TagNameGridSize);
        // A missing gridSize element gives 0; non-numeric text throws a FormatException.
        target.GridSize = elemGridSize == null ? 0 : int.Parse(elemGridSize.Value);

        if (optionMemento != null) {
          XElement elemParallelStreamProcessing = optionMemento.Element(ScriptXml.TagNameParallelStreamProcessing);
          // Like the test-argument flag, these options can only be switched on here, never reset.
          if (elemParallelStreamProcessing != null && bool.Parse(elemParallelStreamProcessing.Value)) {
            target.IsParallelStreaming = true;
          }

          XElement elemSupportsLargeData = optionMemento.Element(ScriptXml.TagNameSupportsLargeData);
          if (elemSupportsLargeData != null && bool.Parse(elemSupportsLargeData.Value)) {
            target.IsSupportsLargeData = true;
          }
        }

        if (descriptionMemento != null) {
          target.Comment = descriptionMemento.Value;
        }

        XElement elemComponents = null;
        XElement elemRelations = null;
        XElement elemVariables = null;
        // Children sections are told apart by their type attribute. If two share a type, the later
        // one wins, and unknown types are ignored.
        foreach (XElement children in document.Root.Elements(ScriptXml.TagNameChildren)) {
          if (ScriptXml.TypeValueComponents == children.Attribute(ScriptXml.AttributeNameType).Value) {
            elemComponents = children;
          } else if (ScriptXml.TypeValueRelations == children.Attribute(ScriptXml.AttributeNameType).Value) {
            elemRelations = children;
          } else if (ScriptXml.TypeValueVariables == children.Attribute(ScriptXml.AttributeNameType).Value) {
            elemVariables = children;
          }
        }

        // Keyed by variable name; a duplicate name with a schema makes Add throw.
        Dictionary<string, string> inputSchemaMap = new Dictionary<string, string>();

        if (elemVariables != null) {
          List<VariableModel> variables = new List<VariableModel>();
          foreach (XElement elemMemento in elemVariables.Elements(ScriptXml.TagNameMemento)) {
            VariableModel variable = DeserializeVariableModel(context, elemMemento);
            var testArgValue = testArgumentValuesMemento == null ? null : GetTestArgumentValue(testArgumentValuesMemento, variable.Name);
            if (testArgValue != null) {
              variable.TestArgValue = testArgValue;
            }
            var inputSchema = GetInputVariableSchema(context, elemMemento);
            if (inputSchema != null) {
              inputSchemaMap.Add(variable.Name, inputSchema);
            }
            variables.Add(variable);
          }

          // Variables are added only to a script that has none yet. They are sorted by ascending
          // Index first, e.g. indexes 2, 0, 1 are added as 0, 1, 2. Test values and schemas are
          // still collected even when the variables are not added.
          if (target.Variables.ChildCount == 0) {
            variables.Sort(delegate(VariableModel var1, VariableModel var2) {
              return var1.Index - var2.Index;
            });
            foreach (var variable in variables) {
              target.Variables.Add(variable);
            }
          }
        }

        if (elemComponents != null) {
          IComponentConfiguratorService service = context.DesignerContext.GetService<IComponentConfiguratorService>();

          // Existing components are discarded before reloading; relations are not cleared.
          target.Components.Clear();
          foreach (XElement elemMemento in elemComponents.Elements(ScriptXml.TagNameMemento)) {
            ComponentModel componentModel = null;
            try {
              componentModel = DeserializeComponentModel(context, elemMemento, inputSchemaMap);
              // Adding the component fires ChildModelAdded, which runs any bracket flow actions
              // queued for this ID before the component is initialized.
              target.Components.Add(componentModel);

              ComponentConfigurator configurator = service.GetComponentConfig(ScriptDeserializer.GetComponentName(elemMemento));
              configurator.InitComponentModel(target, componentModel, componentModel.ID);
              ComponentModelUtil.ConfigureComponentModel(componentModel, false);
            } catch (Exception e) {
              IStudioUiService ui = context.DesignerContext.GetUiService<IStudioUiService>();
              string componentName = componentModel != null ? componentModel.Name : "";
              ui.ShowAlert(string.Format(ScriptStrings.DeserializerFailedLoadComponentErrorMessage, target.ScriptModel.Name, componentName), e);
              if (componentModel != null && target.Components.Contains(componentModel)) {
                target.Components.Remove(componentModel);
              }
            }
          }
        }

        if (elemRelations != null) {
          // Relations load after all components, so hooks and the bracket rerouting can see every
          // surviving component.
          foreach (XElement elemMemento in elemRelations.Elements(ScriptXml.TagNameMemento)) {
            RelationModel relation = null;
            try {
              relation = DeserializeRelationModel(context, elemMemento);
              target.Relations.Add(relation);
            } catch (Exception e) {
              IStudioUiService ui = context.DesignerContext.GetUiService<IStudioUiService>();
              ui.ShowAlert(string.Format(ScriptStrings.DeserializerFailedLoadRelationErrorMessage, target.ScriptModel.Name), e);
              if (relation != null && target.Relations.Contains(relation)) {
                target.Relations.Remove(relation);
              }
            }
          }
        }

        // Every component is validated before any post-load processing starts.
        foreach (ComponentModel componentModel in target.Components) {
          componentModel.CustomValidate();
        }

        foreach (ComponentModel componentModel in target.Components) {
          componentModel.PostProcessScriptLoading();
        }
        // The script's own post-processing runs after all of its components have been
        // post-processed.
        target.PostProcessScriptLoading();

        // Variable processing components synchronize their schemas last, after every post-load
        // hook has run.
        foreach (var variableComp in target.Components.Children.Where(comp => comp is VariableProcessingComponentModel)) {
          ((VariableProcessingComponentModel)variableComp).SynchronizeSchema();
        }

        // Finished is raised on the UI thread; DeserializeSync subscribes nothing to it.
        ThreadUtil.InvokeInMainThread(() => Finished(this, new EventArgs<ScriptDeserializeResult>(new ScriptDeserializeResult())));
      }

      /// <summary>
      /// HandleException
      /// </summary>
      /// <param name="e">Exception</param>
      public void HandleException(Exception e) {
        // Reports the failure through the same Finished event as success, wrapping the exception
        // in the result, also on the main thread.
        ThreadUtil.InvokeInMainThread(() => Finished(this, new EventArgs<ScriptDeserializeResult>(new ScriptDeserializeResult(e))));
      }

      /// <summary>
      /// Dispose
      /// </summary>
      public void Dispose() {
      }

    }

    /// <summary>
    /// Bundles the designer context, the target script and the reference resolver for one
    /// deserialization run.
    /// </summary>
    public class DeserializerContext {
      private readonly DesignerContext designerContext;
      private readonly ScriptContent script;
      private readonly ModelsIDResolver idResolver;

      /// <summary>
      /// DeserializerContext 클래스의 생성자입니다.
      /// </summary>
      public DeserializerContext(DesignerContext context, ScriptContent script) {
        this.designerContext = context;
        this.script = script;
        // The resolver is bound to this script, so only components and relations added to it can
        // satisfy deferred references.
        this.idResolver = new ModelsIDResolver(script);
      }

      /// <summary>
      /// DesignerContext를 반환합니다.
      /// </summary>
      public DesignerContext DesignerContext {
        get { return designerContext; }
      }

      /// <summary>
      /// ScriptContent를 반환합니다.
      /// </summary>
      public ScriptContent Script {
        get { return script; }
      }

      public ModelsIDResolver ModelsIDResolver {
        get { return idResolver; }
      }
    }

    /// <summary>
    /// Defers actions that need a component or relation by ID until a model with that ID has been
    /// added to the script.
    /// </summary>
    public class ModelsIDResolver {
      private readonly ScriptContent script;
      /// <summary>
      /// Pending actions per referenced ID, kept in registration order.
      /// </summary>
      private readonly Dictionary<string, List<Action>> actionMap = new Dictionary<string, List<Action>>();
      /// <summary>
      /// After EndRegister, the event handlers detach once the last pending ID is resolved; until
      /// then they stay subscribed.
      /// </summary>
      private bool registerFinished = false;

      public ModelsIDResolver(ScriptContent script) {
        this.script = script;
        script.Components.ChildModelAdded += OnComponentModelAdded;
        script.Relations.ChildModelAdded += OnRelationModelAdded;
      }

      /// <summary>
      /// Runs the action at once if the ID already resolves, and otherwise queues it under that ID.
      /// </summary>
      public void Register(string referenceId, Action action) {
        DataModel target = LookupObject(referenceId);
        if (target != null) {
          action();
          return;
        }
        if (actionMap.ContainsKey(referenceId)) {
          actionMap[referenceId].Add(action);
          return;
        }
        actionMap.Add(referenceId, ArrayUtil.AsList(new Action[] { action }));
      }

      /// <summary>
      /// Marks that no more registrations are expected, which allows unsubscribing once nothing is
      /// pending.
      /// </summary>
      public void EndRegister() {
        this.registerFinished = true;
      }

      private void OnComponentModelAdded(object sender, ContainerModelEventArgs<ComponentModel> e) {
        OnChildModelAdded(e.Target);
      }

      private void OnRelationModelAdded(object sender, ContainerModelEventArgs<RelationModel> e) {
        OnChildModelAdded(e.Target);
      }

      /// <summary>
      /// Runs all actions queued for the added model's ID in order, then forgets that ID. IDs that
      /// are never added keep their actions pending indefinitely.
      /// </summary>
      private void OnChildModelAdded(DataModel target) {
        if (actionMap.ContainsKey(target.ID)) {
          foreach (var action in actionMap[target.ID]) {
            action();
          }
          actionMap.Remove(target.ID);

          if (registerFinished && actionMap.Count == 0) {
            script.Components.ChildModelAdded -= OnComponentModelAdded;
            script.Relations.ChildModelAdded -= OnRelationModelAdded;
          }
        }
      }

      /// <summary>
      /// Components are searched before relations, so if an ID matches both, the component is
      /// returned.
      /// </summary>
      private DataModel LookupObject(string referenceId) {
        ComponentModel comp = script.LookupComponent(referenceId);
        if (comp != null) {
          return comp;
        }

        RelationModel relation = script.LookupRelation(referenceId);
        if (relation != null) {
          return relation;
        }

        return null;
      }
    }
  }
}
