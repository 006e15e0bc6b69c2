/*
 * A script component that hands most of its behaviour, by reflection and dynamic calls, to a
 * mapping model whose type is looked up by name in another assembly. Construction creates that
 * mapping model, subscribes to its ModifiedChanged and SupportsPspChanged events, builds the XML
 * port constraints from its support flags and then copies its SupportsPsp value. The order matters
 * because each later step reads the mapping model. Relation callbacks pass only DataFlow relations
 * on to it. A saved "model" string field is deserialized into the mapping model after script
 * loading and then cleared.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class VariableProcessingComponentModel : ComponentModel
    {
        /// <summary>
        /// Resolved once, when the type is first used; every reflective lookup below (constructor,
        /// properties, events, methods) goes through this type, so each forwarded member must exist
        /// on it under the exact name used here.
        /// </summary>
        public static readonly Type MappingModelType = CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Models.MappingModel");

        //Mapper는 별도의 어셈블리로 존재하므로, 해당 어셈블리내의 클래스에 바인딩하여 리플렉션으로 이용.
        static readonly Type SchemaBuilderType = CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Models.Schema.SchemaBuilder");
        /// <summary>
        /// Used only in the OutputSchema getter, where it is called through dynamic to turn the
        /// output schema's root element into the returned string.
        /// </summary>
        private static readonly object SchemaBuilder = new StaticMembersDynamicWrapper(SchemaBuilderType);

        //현재 이 모델이 가진 DynamicModel은 오직 하나. 문서용으로 사용됨
        public static readonly string KeyModel = "model";

        //Mapper 모델에서 지원을 하지 않을 경우, 기본 XML입력포트/XML출력포트 설정
        static readonly IOValueConstraint DefalutXMLInput = new IOValueConstraint("main_data", IoType.Xml);
        /// <summary>
        /// Both defaults use the same port name and type as the ports InitializeIO adds, and are
        /// returned by DefaultXmlInput and DefaultXmlOutput.
        /// </summary>
        static readonly IOValueConstraint DefalutXMLOutput = new IOValueConstraint("main_data", IoType.Xml);

        //디자이너에서 매퍼는 generic한 형태. 따라서, SCD타입에 따라 서로 상이한 모델을 가지고 있다.
        object mappingModel;

        /// <summary>
        /// Passes a null id to the full constructor, which leaves choosing the id to the base
        /// constructor.
        /// </summary>
        public VariableProcessingComponentModel(DesignerContext context, ScriptContent script, MappingType type)
            : this(context, script, null, type)
        {
        }

        public VariableProcessingComponentModel(DesignerContext context, ScriptContent script, string id, MappingType type)
            : base(context, script, id)
        {
            // Must run first: InitializeIO reads HasXmlInput/HasXmlOutput and
            // RefreshPspSupportStatus reads SupportsPsp, all of which are read from mappingModel.
            InitializeMappingModel(type, script);
            InitializeIO();
            RefreshPspSupportStatus();
        }

        public override ComponentModel Copy(ScriptContent script)
        {
            // The copy gets a new mapping model bound to itself and the target script, of the same
            // MappingType as this one, with its own event subscriptions.
            var copy = (VariableProcessingComponentModel)base.Copy(script);
            copy.InitializeMappingModel(MappingType, script);
            return copy;
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Registers the "model" field with an empty default; Model reads it and
            // PostProcessScriptLoading consumes and clears it.
            AddField(new StringField(KeyModel, ""));
        }

        private void InitializeMappingModel(MappingType type, ScriptContent script)
        {
            // Looked up by the exact parameter list; if the mapping type has no such constructor,
            // GetConstructor returns null and the Invoke below fails.
            var ctor = MappingModelType.GetConstructor(new[]
                                                       {
                                                           typeof(DesignerContext),
                                                           typeof(MappingType),
                                                           typeof(ScriptContent),
                                                           typeof(VariableProcessingComponentModel)
                                                       });
            // Passing this lets the mapping model call back into the component that owns it.
            mappingModel = ctor.Invoke(new object[] { DesignerContext, type, script, this });

            // Only a change to modified is passed on; a false from the mapping model never clears
            // IsModified here, which is left to OnResetModified.
            EventHandler<ModifiedChangedEventArgs> handler = (sender, e) =>
                                                             {
                                                                 if (e.IsModified)
                                                                 {
                                                                     IsModified = true;
                                                                 }
                                                             };
            // Keeps the input and output PSP flags in step whenever the mapping model reports a
            // change.
            EventHandler pspHandler = (sender, e) => RefreshPspSupportStatus();
            MappingModelType.GetEvent("ModifiedChanged").AddEventHandler(mappingModel, handler);
            MappingModelType.GetEvent("SupportsPspChanged").AddEventHandler(mappingModel, pspHandler);
        }

        private void InitializeIO()
        {
            // New lists copy the standard constraints, so adding the XML ports below does not
            // change the shared standard collections.
            var inputConstraints = new List<IOValueConstraint>(ComponentModelUtil.StandardInputConstraints);
            var outputConstraints = new List<IOValueConstraint>(ComponentModelUtil.StandardOutputConstraints);

            // The XML input port is gated by HasXmlInput and the output port by HasXmlOutput.
            if (HasXmlInput)
            {
                inputConstraints.Add(new IOValueConstraint("main_data", IoType.Xml));
            }
            if (HasXmlOutput)
            {
                outputConstraints.Add(new IOValueConstraint("main_data", IoType.Xml));
            }

            // Called only from the constructor, so the port set reflects the mapping model's
            // support flags at construction time.
            InputValueConstraints = inputConstraints.ToArray();
            OutputValueConstraints = outputConstraints.ToArray();
        }

        #region 서브 모델에게 위임하는 부분

        public override Boolean SupportsNewDialogConfiguration
        {
            get { return false; }
        }

        //서브 모델이 설정한 property에 따라 관계를 유지한다.
        public override Boolean SupportsMultipleInputDataFlow
        {
            get
            {
                // Looked up again by name on every read; the mapping model decides whether more
                // than one data-flow input is allowed.
                PropertyInfo property = MappingModelType.GetProperty("SupportsMultipleInput");
                return (Boolean)property.GetGetMethod().Invoke(mappingModel, new object[0]);
            }
        }

        public override Boolean SupportsPropertyConfigurator
        {
            get { return false; }
        }

        public override string HelpContentId
        {
            get
            {
                // Variable gives "adapter.basic.variable", Merge gives "adapter.convert.merge",
                // and Document or any other value falls through to "adapter.convert.mapper".
                switch (MappingType)
                {
                    case MappingType.Variable:
                        return "adapter.basic.variable";
                    case MappingType.Merge:
                        return "adapter.convert.merge";
                    default:
                        return "adapter.convert.mapper";
                }
            }
        }

        public override Boolean HasPropertyConstraints
        {
            get { return false; }
        }

        public override Boolean HasXmlInput
        {
            get
            {
                // Decides whether InitializeIO adds the "main_data" XML input port.
                PropertyInfo property = MappingModelType.GetProperty("SupportsInput");
                return (Boolean)property.GetGetMethod().Invoke(mappingModel, new object[0]);
            }
        }

        public override Boolean HasXmlOutput
        {
            get
            {
                // Decides whether InitializeIO adds the "main_data" XML output port.
                PropertyInfo property = MappingModelType.GetProperty("SupportsOutput");
                return (Boolean)property.GetGetMethod().Invoke(mappingModel, new object[0]);
            }
        }

        public override IOValueConstraint DefaultXmlInput
        {
            get { return DefalutXMLInput; }
        }

        public override IOValueConstraint DefaultXmlOutput
        {
            get { return DefalutXMLOutput; }
        }

        public override String Tooltip
        {
            get
            {
                // Computed from MappingType on each read; a value outside Document, Variable and
                // Merge reaches the throw below, unlike HelpContentId which has a default.
                switch (MappingType)
                {
                    case MappingType.Document:
                        return ScriptStrings.VariableProcessingTooltipMapping;
                    case MappingType.Variable:
                        return ScriptStrings.VariableProcessingTooltipVariableSubstitution;
                    case MappingType.Merge:
                        return ScriptStrings.VariableProcessingTooltipMerge;
                }
                throw new InvalidOperationException(string.Format("Unknown TypeString: {0}", MappingType));
            }

            set
            {
                // Stored on the base; the getter above computes its text from MappingType instead
                // of reading this value.
                base.Tooltip = value;
            }
        }

        public Object MappingModel
        {
            get { return mappingModel; }
        }

        public String Model
        {
            // After PostProcessScriptLoading has deserialized a non-empty value, this returns "".
            get { return (string)Fields[KeyModel].Value; }
        }

        public MappingType MappingType
        {
            get
            {
                // The type is read back from the mapping model each time; the constructor argument
                // is held only there.
                PropertyInfo property = MappingModelType.GetProperty("Type");
                return (MappingType)property.GetGetMethod().Invoke(mappingModel, new object[0]);
            }
        }

        #region 서브 모델의 Input/Output 프로퍼티
        public RelationModel[] Inputs
        {
            get
            {
                PropertyInfo property = MappingModelType.GetProperty("Inputs");
                // The mapping model's Inputs is a container; its Children array is returned.
                var inputs = (ContainerModel<RelationModel>)property.GetGetMethod().Invoke(mappingModel, new object[0]);
                return inputs.Children;
            }
        }

        public String InputSchema
        {
            set
            {
                // Write-only here; the value is forwarded unchanged to the mapping model's
                // InputSchema.
                PropertyInfo property = MappingModelType.GetProperty("InputSchema");
                property.GetSetMethod().Invoke(mappingModel, new Object[] { value });
            }
        }

        public String OutputSchema
        {
            get
            {
                // Read through dynamic: MappingDocument.OutputSchema, then its RootElement; if
                // either is null the getter returns null, otherwise the built schema string.
                dynamic outputSchema = ((dynamic)mappingModel).MappingDocument.OutputSchema;
                if (outputSchema != null)
                {
                    dynamic rootElement = outputSchema.RootElement;
                    if (rootElement != null)
                    {
                        return ((dynamic)SchemaBuilder).Build(rootElement);
                    }
                }
                return null;
            }
            set
            {
                // The setter writes the mapping model's OutputSchema property, while the getter
                // builds from MappingDocument, so the two sides use different members.
                PropertyInfo property = MappingModelType.GetProperty("OutputSchema");
                property.GetSetMethod().Invoke(mappingModel, new Object[] { value });
            }
        }
        #endregion 서브 모델의 Input/Output 프로퍼티

        public int CountOfLinks
        {
            get
            {
                PropertyInfo property = MappingModelType.GetProperty("CountOfLinks");
                return (int)property.GetGetMethod().Invoke(mappingModel, new Object[0]);
            }
        }

        #endregion 서브 모델에게 위임하는 부분

        public override void OnRemoved(ScriptContent parentScript)
        {
            // Base removal runs before the mapping model's own OnRemoved.
            base.OnRemoved(parentScript);
            MappingModelType.GetMethod("OnRemoved", new Type[0]).Invoke(mappingModel, new object[0]);
        }

        #region 서브 모델에게 위임하는 부분

        public override void OnInputRelationAdded(ScriptContent parentScript, RelationModel relation)
        {
            base.OnInputRelationAdded(parentScript, relation);

            // Only DataFlow relations reach AddInput; a relation of any other type is handled by
            // the base alone.
            if (relation.RelationType == RelationType.DataFlow)
            {
                var method = MappingModelType.GetMethod("AddInput", new[] { typeof(RelationModel) });
                method.Invoke(mappingModel, new object[] { relation });
            }
        }

        public override void OnOutputRelationAdded(ScriptContent parentScript, RelationModel relation)
        {
            base.OnOutputRelationAdded(parentScript, relation);

            // Same filter as inputs: only DataFlow relations are added to the mapping model's
            // outputs.
            if (relation.RelationType == RelationType.DataFlow)
            {
                var method = MappingModelType.GetMethod("AddOutput", new[] { typeof(RelationModel) });
                method.Invoke(mappingModel, new object[] { relation });
            }
        }

        public override void OnInputRelationRemoved(ScriptContent parentScript, RelationModel relation)
        {
            base.OnInputRelationRemoved(parentScript, relation);

            // Mirrors OnInputRelationAdded, so only relations that could have been added are
            // removed from the mapping model.
            if (relation.RelationType == RelationType.DataFlow)
            {
                var method = MappingModelType.GetMethod("RemoveInput", new[] { typeof(RelationModel) });
                method.Invoke(mappingModel, new object[] { relation });
            }
        }

        public override void OnOutputRelationRemoved(ScriptContent parentScript, RelationModel relation)
        {
            base.OnOutputRelationRemoved(parentScript, relation);

            if (relation.RelationType == RelationType.DataFlow)
            {
                var method = MappingModelType.GetMethod("RemoveOutput", new[] { typeof(RelationModel) });
                method.Invoke(mappingModel, new object[] { relation });
            }
        }
        #endregion 서브 모델에게 위임하는 부분

        public override void PostProcessScriptLoading()
        {
            // A null or empty stored model means there is nothing to restore.
            if (string.IsNullOrEmpty(Model))
            {
                return;
            }

            // 문자열 타입으로 저장되어 있으면
            DeserializeDocumentModel(Model);
            // Cleared after deserializing, so the mapping model holds the state and a later call
            // returns early instead of deserializing again.
            Fields[KeyModel].Value = "";
        }


        public void ReorderInput(int srcIndex, int dstIndex)
        {
            MethodInfo method = MappingModelType.GetMethod("ReorderInput", new[] { typeof(int), typeof(int) });
            // Both indices are passed unchanged; range checks, if any, happen in the mapping
            // model.
            method.Invoke(mappingModel, new object[] { srcIndex, dstIndex });
        }

        internal void SynchronizeSchema()
        {
            MappingModelType.GetMethod("SynchronizeSchema", new Type[0]).Invoke(mappingModel, new object[0]);
        }

        #region 서브 모델에게 위임하는 부분

        public string SerializeDocumentModel()
        {
            MethodInfo method = MappingModelType.GetMethod("Serialize", new Type[0]);
            // The string from Serialize is the form DeserializeDocumentModel accepts.
            string model = (string)method.Invoke(mappingModel, new object[0]);
            return model;
        }

        public void DeserializeDocumentModel(string mapping)
        {
            MethodInfo method = MappingModelType.GetMethod("Deserialize", new[] { typeof(string) });
            method.Invoke(mappingModel, new object[] { mapping });
        }
        #endregion 서브 모델에게 위임하는 부분

        protected override void OnResetModified()
        {
            base.OnResetModified();

            // HACK:WebStudio/Mapper/Models/MappingModel.cs에서 ModifiedChanged를 dispatch하여 콜백으로 호출될때
            // IsModified를 false로 reset시켜야 하는데 IsModified 프로퍼티의 값이 나중에 true로 바뀌어서 기존 수정에 영향을 미침.
            // 따라서 포스트 이벤트 형식으로 IsModified를 false 로 reset.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
                                                      {
                                                          // The queued action reads mappingModel when it runs,
                                                          // not when it is queued.
                                                          if (mappingModel != null)
                                                          {
                                                              MappingModelType.GetMethod("ResetModified", new Type[0]).Invoke(mappingModel, new object[0]);
                                                          }
                                                      });
        }

        private void RefreshPspSupportStatus()
        {
            // Both input and output PSP flags take this one value.
            bool supportsPsp = (bool)MappingModelType.GetProperty("SupportsPsp").GetValue(mappingModel, new object[0]);
            IsInputPspSupported = IsOutputPspSupported = supportsPsp;
        }
    }
}
