/*
 * Models the output schema of a mapping document and keeps it in step with the components that its
 * output relations lead to. AddOutputRelation records each relation. If the target is a mapper, it
 * binds this schema's root to that mapper's input schema; otherwise it takes the schema from the
 * target's matching input value constraint, and then it listens for later changes.
 * RemoveOutputRelation, ClearOutputRelations and RemoveOutputComponent undo those subscriptions
 * and bindings. While the script is loading, relations are only recorded, and PostProcessLoading
 * attaches the listeners afterwards. The constructor separately ties this schema to each
 * variable-type mapper in the script, including ones added later, and each root change is
 * registered with the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
    /// <summary>
    /// 出力スキーマのモデルです。
    /// </summary>
    public class OutputSchemaModel : SchemaBaseModel
    {
        /// <summary>
        /// Owning document; its Mapping gives access to the script, the variable processing
        /// component and the schema registry.
        /// </summary>
        private readonly MappingDocumentModel mappingDocument;
        /// <summary>
        /// Relations leaving this schema, in the order they were added. Entries are removed only by
        /// RemoveOutputRelation and ClearOutputRelations.
        /// </summary>
        private readonly List<RelationModel> outputRelations = new List<RelationModel>();
        /// <summary>
        /// Target components of the recorded relations; RemoveOutputComponent drops them together
        /// with their subscriptions.
        /// </summary>
        private readonly List<ComponentModel> outputComponents = new List<ComponentModel>();

        /// <summary>
        /// 新しく <see cref="OutputSchemaModel"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="mappingDocument">マッピング ドキュメント</param>
        public OutputSchemaModel(MappingDocumentModel mappingDocument)
            : base(mappingDocument.CreateSchemaNodeModelFactory(MappingIOModel.InputOutput.Output))
        {
            this.mappingDocument = mappingDocument;
            // Every later root change goes through OnRootElementFieldValueChanged, which keeps the
            // document's schema registry in step.
            Fields[KeyRootElement].FieldValueChanged += OnRootElementFieldValueChanged;
            // While the script is loading, this constructor does not set up variable-mapper
            // synchronization.
            if (!mappingDocument.Mapping.Script.IsLoading)
            {
                SetupSynchronizingForVariableMapper();
            }
        }

        protected override bool IsIgnoreSchemaUpdate
        {
            get { return mappingDocument.IsDeserializing || mappingDocument.Mapping.Script.IsLoading; }
        }

        /// <summary>
        /// 出力先スキーマへ向かうリレーション。
        /// </summary>
        public RelationModel[] OutputRelations
        {
            // Returns a new array on each call, so changing it does not affect the internal list.
            get { return outputRelations.ToArray(); }
        }

        /// <summary>
        /// スキーマの設定が可能かを取得します。
        /// </summary>
        public override bool CanEditSchema
        {
            get
            {
                bool canEditSchema = true;
                // Converter targets are skipped, and every other target must be editable. For
                // example, one converter plus one non-editable target gives false, while only
                // converters or no relations at all give true.
                foreach (var relation in outputRelations)
                {
                    // データパランスの変数で置換できないため、変数マッパーならスキップします
                    if (!(relation.ToModel is ConverterComponentModel))
                    {
                        canEditSchema = canEditSchema && relation.ToModel.CanEditSchema;
                    }
                }
                return canEditSchema;
            }
        }

        /// <summary>
        /// 出力先スキーマへのリレーションを追加します。
        /// </summary>
        /// <param name="relation">リレーション。</param>
        public void AddOutputRelation(RelationModel relation)
        {
            // A non-editable target clears the variable component's output global schema name, and
            // this happens even during loading.
            if (!relation.ToModel.CanEditSchema)
            {
                ((ComponentModel)mappingDocument.Mapping.VariableProcessingComponent).OutputGlobalSchemaName = "";
            }
            // During loading only the bookkeeping happens, with no event subscriptions and no
            // relations-changed notification; PostProcessLoading attaches the listeners later.
            if (relation.Script.IsLoading)
            {
                outputRelations.Add(relation);
                outputComponents.Add(relation.ToModel);
                return;
            }
            if (relation.ToModel is VariableProcessingComponentModel)
            {
                // The target mapper's own document is reached through its mapping model, and its
                // input support decides how the schemas are bound.
                var variableMapper = ((MappingModel)((VariableProcessingComponentModel)relation.ToModel).MappingModel).MappingDocument;
                if (variableMapper.SupportInput)
                {
                    if (variableMapper.SupportMultipleInput)
                    {
                        // A multiple-input mapper identifies the receiving input schema by the
                        // source component and its output name.
                        SetMultiputInputMapperOutputSynchronizing(variableMapper, relation.FromModel, relation.FromName);
                    }
                    else
                    {
                        var inputSchema = variableMapper.InputSchema;
                        // An existing root is kept. A copy is made only when this schema has no
                        // root and the mapper's input does, and the two roots are then bound to
                        // each other.
                        if (RootElement == null && inputSchema.RootElement != null)
                        {
                            RootElement = CopyElement(inputSchema.RootElement);
                            inputSchema.RootElement.BindMutual(RootElement);
                        }
                        // Later root replacements on the mapper's input are copied here by
                        // OnDataFlowTargetRootElementUpdated.
                        inputSchema.RootElementUpdated += OnDataFlowTargetRootElementUpdated;
                    }
                }
            }
            else 
            {
                IOValueConstraint[] inputValueConstraints = relation.ToModel.InputValueConstraints;
                // The constraint whose key matches the relation's target input name supplies the
                // schema text; a missing constraint or an empty schema leaves the root unchanged.
                IOValueConstraint ioValueConstraint = inputValueConstraints.FirstOrDefault(c => c.Key == relation.ToName);
                if (ioValueConstraint != null && !string.IsNullOrEmpty(ioValueConstraint.Schema))
                {
                    var newOutputSchema = ParseSchema(ioValueConstraint.Schema);
                    // When the parsed schema differs in shape from the current root, relations
                    // whose targets cannot edit their schema are removed from the script before
                    // the root is replaced.
                    if (RootElement != null && !IsEqualsSchema(RootElement, newOutputSchema))
                    {
                        var wrongOutputRelations = ArrayUtil.Filter(outputRelations, rel => !rel.ToModel.CanEditSchema);
                        Array.ForEach(wrongOutputRelations, rel => relation.Script.Relations.Remove(rel));
                    }
                    RootElement = newOutputSchema;
                }
                // This is subscribed even when no matching constraint exists, so a constraint set
                // later still updates this schema.
                relation.ToModel.InputValueConstraintsUpdated += OnInputValueConstraintsUpdated;
            }
            outputRelations.Add(relation);
            outputComponents.Add(relation.ToModel);
            // The relation and its component are recorded before the notification, so listeners
            // already see them in OutputRelations.
            NotifyRelationsChanged();
        }
        /// <summary>
        /// 出力先スキーマへのリレーションを削除します。
        /// </summary>
        /// <param name="relation">リレーション。</param>
        public void RemoveOutputRelation(RelationModel relation)
        {
            if (relation == null)
            {
                return;
            }
            // The component is found by the relation's target ID; the relation itself is removed
            // afterwards even if no component matched.
            var outputComponent = outputComponents.FirstOrDefault(comp => comp.ID == relation.ToID);
            if (outputComponent != null)
            {
                RemoveOutputComponent(outputComponent);
            }
            outputRelations.Remove(relation);
            NotifyRelationsChanged();
        }
        
        /// <summary>
        /// 出力先スキーマへのリレーションを全て削除します。
        /// </summary>
        public void ClearOutputRelations()
        {
            // A snapshot is taken because RemoveOutputComponent changes outputComponents while the
            // loop runs. outputRelations is emptied afterwards.
            foreach (var outputComponent in outputComponents.ToArray())
            {
                RemoveOutputComponent(outputComponent);
            }
            outputRelations.Clear();
        }

        public void PostProcessLoading()
        {
            // A document without output support has nothing to wire up, so its relations get no
            // listeners.
            if (!mappingDocument.SupportOutput)
            {
                return;       
            }
            foreach (RelationModel relation in outputRelations)
            {
                if (relation.ToModel is VariableProcessingComponentModel)
                {
                    PostProcessLoading_OutputComponentIsMapper(relation);
                }
                else
                {
                    // Constraint listeners are attached for every relation to a normal component
                    // after loading.
                    relation.ToModel.InputValueConstraintsUpdated += OnInputValueConstraintsUpdated;                    
                }               
            }
        }

        /// <summary>
        /// The document's schema registry follows the root: the old root is unregistered and the
        /// new one registered, and a null on either side is skipped.
        /// </summary>
        private void OnRootElementFieldValueChanged(IField field, FieldValueChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                mappingDocument.UnregisterSchema((SchemaElementModel)args.OldValue);
            }
            if (args.NewValue != null)
            {
                mappingDocument.RegisterSchema((SchemaElementModel)args.NewValue);
            }
        }

        /// <summary>
        /// Reacts when a target component changes its input constraints: the constraint keyed by
        /// the relation's target input name updates this schema.
        /// </summary>
        private void OnInputValueConstraintsUpdated(object sender, IOValueConstraintEventArgs e)
        {
            var component = (ComponentModel)sender;
            // The sender must be the target of a recorded relation, which the assertion enforces;
            // if it is the target of several relations, the first one found is used.
            var relation = ArrayUtil.Find(outputRelations, rel => rel.ToModel == component);
            Assert.NotNull(relation, "RelationModel");
            var ioValueConstraint = ArrayUtil.Find(e.NewValues, value => value.Key == relation.ToName);
            if (ioValueConstraint != null)
            {
                SetIOValueConstraint(ioValueConstraint);
            }
            else
            {
                // Ignoreを入力値制約に設定するか、
                // 他の接続に設定された入力値制約その出力に使用していた入力値制約が合致しなかった場合は
                // 出力スキーマを空にする。
                RootElement = null;
            }
        }

        /// <summary>
        /// A null new root is ignored, so the output schema keeps its last root when the mapper's
        /// input is cleared.
        /// </summary>
        private void OnDataFlowTargetRootElementUpdated(object sender, SchemaRootElementEventArgs e)
        {
            if (e.NewValue != null)
            {
                // The matches are materialized into an array before the removal loop, so the
                // removals do not run against the lazy query over outputRelations.
                var wrongOutputRelations = outputRelations.Where(rel => !rel.ToModel.CanEditSchema).ToArray();
                foreach (var wrongRelation in wrongOutputRelations)
                {
                    mappingDocument.Mapping.Script.Relations.Remove(wrongRelation);
                }
                // A copy of the mapper's root, not the root itself, becomes this schema's root,
                // and the two are then bound to each other.
                RootElement = CopyElement(e.NewValue);
                e.NewValue.BindMutual(RootElement);
            }
        }

        /// <summary>
        /// Undoes what AddOutputRelation set up for one component: for a mapper, the mutual binding
        /// and the root-update subscription; for any component, the constraint subscription.
        /// Removing a handler that was never added has no effect.
        /// </summary>
        private void RemoveOutputComponent(ComponentModel outputComponent)
        {
            if (outputComponent is VariableProcessingComponentModel)
            {
                var variableMapper = ((MappingModel)((VariableProcessingComponentModel)outputComponent).MappingModel).MappingDocument;
                if (variableMapper.SupportInput)
                {
                    InputSchemaModel sourceInputSchema = null;
                    if (variableMapper.SupportMultipleInput)
                    {
                        // For a multiple-input mapper, the input schema fed by this document is
                        // looked up by the variable component's ID and its default XML output key.
                        sourceInputSchema = variableMapper.GetInputSchema(mappingDocument.Mapping.VariableProcessingComponent.ID, mappingDocument.Mapping.VariableProcessingComponent.DefaultXmlOutput.Key);
                    }
                    else
                    {
                        sourceInputSchema = variableMapper.InputSchema;
                    }
                    // The input schema may no longer exist, in which case only the component-level
                    // cleanup below runs.
                    if (sourceInputSchema != null) {
                        if (sourceInputSchema.RootElement != null)
                        {
                            sourceInputSchema.RootElement.UnbindMutual(RootElement);
                        }
                        sourceInputSchema.RootElementUpdated -= OnDataFlowTargetRootElementUpdated;
                    }
                }
            }
            outputComponent.InputValueConstraintsUpdated -= OnInputValueConstraintsUpdated;
            outputComponents.Remove(outputComponent);
        }

        /// <summary>
        /// Compares shape only: the qualified name and type at each level, attribute names by
        /// position, and child elements recursively in order. Comments, predicates, namespaces and
        /// attribute types are not compared, so two trees that differ only in an attribute's type
        /// count as equal.
        /// </summary>
        private bool IsEqualsSchema(SchemaElementModel schema1, SchemaElementModel schema2)
        {
            if (schema1.QName == schema2.QName && schema1.Type == schema2.Type)
            {
                if (schema1.Attributes.ChildCount != schema2.Attributes.ChildCount)
                {
                    return false;
                }
                for (int i = 0; i < schema1.Attributes.ChildCount; i++)
                {
                    if (schema1.Attributes[i].Name != schema2.Attributes[i].Name)
                    {
                        return false;                        
                    }
                }
                if (schema1.Elements.ChildCount != schema2.Elements.ChildCount)
                {
                    return false;
                }
                for (int i = 0; i < schema1.Elements.ChildCount; i++)
                {
                    if (!IsEqualsSchema(schema1.Elements[i], schema2.Elements[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Performs the same binding as AddOutputRelation's mapper branch, routing the single-input
        /// case through SetMapperOutputSynchronizing.
        /// </summary>
        private void PostProcessLoading_OutputComponentIsMapper(RelationModel relation)
        {
            var variableMapper = ((MappingModel)((VariableProcessingComponentModel)relation.ToModel).MappingModel).MappingDocument;
            if (variableMapper.SupportMultipleInput)
            {
                SetMultiputInputMapperOutputSynchronizing(variableMapper, relation.FromModel, relation.FromName);
            }
            else
            {
                var inputSchema = variableMapper.InputSchema;
                SetMapperOutputSynchronizing(inputSchema);
            }
        }

        /// <summary>
        /// Binds this schema to each variable-type mapper already in the script. It then follows
        /// later additions and removals of such components through the component collection events.
        /// </summary>
        private void SetupSynchronizingForVariableMapper()
        {
            VariableProcessingComponentModel mapperComponent;
            foreach (ComponentModel item in ArrayUtil.Filter<ComponentModel>(mappingDocument.Mapping.Script.Components.Children, component => component is VariableProcessingComponentModel))
            {
                mapperComponent = (VariableProcessingComponentModel)item;
                if (mapperComponent.MappingType == Sollador.DataSpider.WebStudio.Designer.Models.Script.MappingType.Variable)
                {
                    SetVariableMapperOutputSynchronizing(mapperComponent);
                }
            }
            mappingDocument.Mapping.Script.Components.ChildModelAdded += (s, e) =>
            {
                if (e.Target is VariableProcessingComponentModel)
                {
                    var addedComponent = (VariableProcessingComponentModel)e.Target;
                    if (addedComponent.MappingType == Sollador.DataSpider.WebStudio.Designer.Models.Script.MappingType.Variable)
                    {
                        SetVariableMapperOutputSynchronizing(addedComponent);
                    }
                }
            };
            mappingDocument.Mapping.Script.Components.ChildModelRemoved += (s, e) =>
            {
                if (e.Target is VariableProcessingComponentModel)
                {
                    var addedComponent = (VariableProcessingComponentModel)e.Target;
                    if (addedComponent.MappingType == Sollador.DataSpider.WebStudio.Designer.Models.Script.MappingType.Variable)
                    {
                        RemoveVariableMapperOutputSynchronizing(addedComponent);
                    }
                }
            };
        }

        private void SetVariableMapperOutputSynchronizing(VariableProcessingComponentModel variableMapper)
        {
            // The variable mapper's input schema for this document is the one fed by this
            // document's variable component through its default XML output.
            SetMultiputInputMapperOutputSynchronizing(((MappingModel)variableMapper.MappingModel).MappingDocument, mappingDocument.Mapping.VariableProcessingComponent, mappingDocument.Mapping.VariableProcessingComponent.DefaultXmlOutput.Key);
        }

        private void RemoveVariableMapperOutputSynchronizing(VariableProcessingComponentModel variableMapper)
        {
            RemoveVariableMapperOutputSynchronizing(((MappingModel)variableMapper.MappingModel).MappingDocument, mappingDocument.Mapping.VariableProcessingComponent, mappingDocument.Mapping.VariableProcessingComponent.DefaultXmlOutput.Key);
        }

        private void RemoveVariableMapperOutputSynchronizing(MappingDocumentModel outputMappingDocument, 
            ComponentModel component, string fromName)
        {
            // There is nothing to undo when the mapper has no input schema for that component and
            // output name.
            var inputSchema = outputMappingDocument.GetInputSchema(component.ID, fromName);
            if (inputSchema == null)
            {
                return;
            }
            RemoveMapperOutputSynchronizing(inputSchema);
        }

        private void SetMultiputInputMapperOutputSynchronizing(MappingDocumentModel outputMappingDocument, 
            ComponentModel component, string fromName)
        {
            // If the input schema does not exist yet, a one-shot handler waits until the matching
            // schema is added, binds it and then unsubscribes itself. The handler is declared
            // before assignment so that the lambda can refer to itself.
            var inputSchema = outputMappingDocument.GetInputSchema(component.ID, fromName);
            if (inputSchema != null)
            {
                SetMapperOutputSynchronizing(inputSchema);
            }
            else
            {
                EventHandler<SchemaUpdatedEventArgs> handler = null;
                handler = (s, e) =>
                {
                    inputSchema = (InputSchemaModel)e.Schema;
                    // Only the schema fed by this component under this output name counts; for any
                    // other schema the handler stays subscribed.
                    if (inputSchema.InputComponent == component && inputSchema.KeyName == fromName)
                    {
                        SetMapperOutputSynchronizing(inputSchema);
                        outputMappingDocument.InputSchemaAdded -= handler;
                    }
                };
                outputMappingDocument.InputSchemaAdded += handler;                
            }
        }

        private void SetMapperOutputSynchronizing(InputSchemaModel inputSchema)
        {
            // If this schema has no root, a copy of the input's root becomes the initial root; an
            // existing root is kept and bound as it is.
            if (inputSchema.RootElement != null)
            {
                if (RootElement == null)
                {
                    SetInitialRootElement(CopyElement(inputSchema.RootElement));
                }
                inputSchema.RootElement.BindMutual(RootElement);
            }
            // This is subscribed even when the input has no root yet, so the first root set later
            // is copied here.
            inputSchema.RootElementUpdated += OnDataFlowTargetRootElementUpdated;
        }

        /// <summary>
        /// Reverses SetMapperOutputSynchronizing, but this schema's root is left in place.
        /// </summary>
        private void RemoveMapperOutputSynchronizing(InputSchemaModel inputSchema)
        {
            if (inputSchema.RootElement != null)
            {
                inputSchema.RootElement.UnbindMutual(RootElement);
            }
            inputSchema.RootElementUpdated -= OnDataFlowTargetRootElementUpdated;
        }

    }
}
