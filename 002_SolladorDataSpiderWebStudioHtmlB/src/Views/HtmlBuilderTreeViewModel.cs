/*
 * Keeps a mapping tree in step with an HTML Builder component's script, under three categories:
 * data flows coming into the component, the script's non-Object variables, and each component's
 * scalar output values. The constructor fills each category from the current script and then
 * subscribes to the matching ChildModelAdded and ChildModelRemoved events, whose handlers add or
 * dispose single nodes. A component's category is also rebuilt whenever that component raises
 * OutputValueConstraintsUpdated. Nodes are found again for removal by name, input key or label,
 * and the removal handlers apply the same filters as the add handlers so that a matching node
 * exists. Dispose detaches these handlers from the script models.
 */
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Designer.Views;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using System;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views.Schema;
using InputSchemaModel = Sollador.DataSpider.WebStudio.HtmlBuilder.Models.InputSchemaModel;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    public class HtmlBuilderTreeViewModel : MappingTreeViewModel, IDisposable
    {
        private readonly HtmlBuilderContext context;
        private readonly DataProcessingCallComponentModel htmlAdapterComponent;
        /// <summary>
        /// These commands are handed to every input schema node. They use their own new Clipboard,
        /// not the clipboard given to the constructor, which goes to the base class.
        /// </summary>
        private readonly EditCommands<MappingTreeNodeViewModel> editCommands;

        /// <summary>
        /// These category nodes are created in the constructor, and all later additions and
        /// removals go under one of these three.
        /// </summary>
        private MappingTreeNodeViewModel inputsRootNode;
        private MappingTreeNodeViewModel scriptVariableRootNode;
        private MappingTreeNodeViewModel componentVariableRootNode;

        /// <summary>
        /// Each category is created and filled before its events are subscribed, so the handlers
        /// only see items that are added or removed after construction.
        /// </summary>
        public HtmlBuilderTreeViewModel(HtmlBuilderContext context, DataProcessingCallComponentModel htmlAdapterComponent, IClipboard<ICopyableItemContainer<MappingTreeNodeViewModel>, MappingTreeNodeViewModel> clipboard)
            : base(context.DesignerContext, new SchemaNodeModelFactory(MappingIOModel.InputOutput.Output), clipboard)
        {
            this.context = context;
            this.htmlAdapterComponent = htmlAdapterComponent;
            // 入力データカテゴリ追加
            this.inputsRootNode = this.RootNode.CreateChildNode(MapperStrings.SchemaInputData, -1);
            // This must come before the input loop below, because AddInput passes editCommands to
            // each input node it creates.
            this.editCommands = new EditCommands<MappingTreeNodeViewModel>(this, new Clipboard<ICopyableItemContainer<MappingTreeNodeViewModel>, MappingTreeNodeViewModel>());
            // 入力データ(スキーマ)を追加
            foreach (var inputRelation in this.htmlAdapterComponent.InputDataFlows)
            {
                this.AddInput(inputRelation);
            }
            htmlAdapterComponent.Script.Relations.ChildModelAdded += this.OnRelationAdded;
            htmlAdapterComponent.Script.Relations.ChildModelRemoved += this.OnRelationRemoved;

            // スクリプト 変数カテゴリ追加
            this.scriptVariableRootNode = this.RootNode.CreateChildNode(MapperStrings.SchemaScriptVariable, -1);
            // スクリプト変数追加
            foreach (var variable in htmlAdapterComponent.Script.Variables)
            {
                // Object-typed variables get no node, and OnScriptVariableAdded and
                // OnVariableRemoved skip them in the same way.
                if (variable.ValueType == IoType.Object)
                {
                    continue;
                }
                this.AddScriptVariable(variable);
            }
            htmlAdapterComponent.Script.Variables.ChildModelAdded += this.OnScriptVariableAdded;
            htmlAdapterComponent.Script.Variables.ChildModelRemoved += this.OnVariableRemoved;

            // コンポーネント変数カテゴリ追加
            this.componentVariableRootNode = this.RootNode.CreateChildNode(MapperStrings.SchemaComponentVariable, -1);
            // コンポーネント変数追加
            foreach (ComponentModel component in htmlAdapterComponent.Script.Components)
            {
                this.AddComponentVariables(component);
            }
            htmlAdapterComponent.Script.Components.ChildModelAdded += this.OnComponentAdded;
            htmlAdapterComponent.Script.Components.ChildModelRemoved += this.OnComponentRemoved;
        }

        /// <summary>
        /// Detaches the six collection handlers, then the OutputValueConstraintsUpdated handler
        /// from every component now in the script. AddComponentVariables subscribed each of those
        /// components, whether or not it had a category node.
        /// </summary>
        public void Dispose()
        {
            htmlAdapterComponent.Script.Relations.ChildModelAdded -= this.OnRelationAdded;
            htmlAdapterComponent.Script.Relations.ChildModelRemoved -= this.OnRelationRemoved;

            htmlAdapterComponent.Script.Variables.ChildModelAdded -= this.OnScriptVariableAdded;
            htmlAdapterComponent.Script.Variables.ChildModelRemoved -= this.OnVariableRemoved;

            htmlAdapterComponent.Script.Components.ChildModelAdded -= this.OnComponentAdded;
            htmlAdapterComponent.Script.Components.ChildModelRemoved -= this.OnComponentRemoved;

            foreach (var component in htmlAdapterComponent.Script.Components)
            {
                component.OutputValueConstraintsUpdated -= this.OnComponentOutputValueConstraintsUpdated;
            }
        }

        /// <summary>
        /// コンポーネントが削除された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnComponentRemoved(object sender, ContainerModelEventArgs<ComponentModel> args)
        {
            this.RemoveComponentVariables(args.Target);
        }

        /// <summary>
        /// コンポーネントが追加された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnComponentAdded(object sender, ContainerModelEventArgs<ComponentModel> args)
        {
            this.AddComponentVariables(args.Target);
        }

        /// <summary>
        /// スクリプト変数が追加された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnScriptVariableAdded(object sender, ContainerModelEventArgs<VariableModel> args)
        {
            if (args.Target.ValueType == IoType.Object)
            {
                return;
            }
            this.AddScriptVariable(args.Target);
        }

        /// <summary>
        /// 変数が削除された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnVariableRemoved(object sender, ContainerModelEventArgs<VariableModel> args)
        {
            // Object variables never got a node, so returning here keeps RemoveScriptVariable from
            // searching for one that does not exist.
            if (args.Target.ValueType == IoType.Object)
            {
                return;
            }
            this.RemoveScriptVariable(args.Target);
        }

        /// <summary>
        /// スクリプト変数を追加する
        /// </summary>
        /// <param name="variable"></param>
        private void AddScriptVariable(VariableModel variable)
        {
            MappingVariableModel model = new MappingVariableModel(MappingIOModel.InputOutput.Output, variable);

            HtmlBuilderVariableNodeViewModel.CreateHtmlBuilderVariableNode(this.scriptVariableRootNode, model, -1);
        }

        private void RemoveScriptVariable(VariableModel variable)
        {
            // Matches on the variable name. First throws InvalidOperationException when no child
            // has that name, so a node must have been added for this variable.
            MappingTreeNodeViewModel itemToRemove = this.scriptVariableRootNode.Children.First(node => ((IONodeViewModel)node).Model.Name == variable.Name);
            this.scriptVariableRootNode.DisposeChild(itemToRemove);
        }

        /// <summary>
        /// リレーションが追加された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnRelationAdded(object sender, ContainerModelEventArgs<RelationModel> args)
        {
            // Only data flow relations that end at this component count as inputs. Other relation
            // types and relations between other components are ignored, and OnRelationRemoved
            // applies the same test.
            if (args.Target.ToID != this.htmlAdapterComponent.ID ||
                args.Target.RelationType != RelationType.DataFlow)
            {
                return;
            }

            this.AddInput(args.Target);
        }

        /// <summary>
        /// リレーションが削除された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnRelationRemoved(object sender, ContainerModelEventArgs<RelationModel> args)
        {
            if (args.Target.ToID != this.htmlAdapterComponent.ID ||
                args.Target.RelationType != RelationType.DataFlow)
            {
                return;
            }
            this.RemoveInput(args.Target);
        }

        private void AddInput(RelationModel inputRelation)
        {
            var inputSchema = new InputSchemaModel(inputRelation);
            HtmlBuilderInputSchemaNodeViewModel.CreateInputSchemaNode(this.context, this.inputsRootNode, inputSchema, this.editCommands);
        }

        private void RemoveInput(RelationModel inputRelation)
        {
            // Each child is cast to HtmlBuilderInputSchemaNodeViewModel, the type AddInput
            // creates, and is chosen where its InputSchema.XmlInputKey equals the relation's
            // ToName. First throws if no child matches.
            MappingTreeNodeViewModel itemToRemove = inputsRootNode.Children.First(node => ((HtmlBuilderInputSchemaNodeViewModel)node).InputSchema.XmlInputKey == inputRelation.ToName);
            inputsRootNode.DisposeChild(itemToRemove);
        }

        /// <summary>
        /// Only constraints whose IOType is neither Object nor Array count. For example, outputs
        /// typed String, Object and Array give one active value, so a category is made and gets one
        /// property node.
        /// </summary>
        private void AddComponentVariables(ComponentModel component)
        {
            var activeOutputValueConstraints =
                component.OutputValueConstraints.Where(c => c.IOType != IoType.Object && c.IOType != IoType.Array);

            // A component with no listed outputs gets no category node yet; its update subscription
            // creates the category once listed outputs appear.
            if (activeOutputValueConstraints.Count() == 0)
            {
                component.OutputValueConstraintsUpdated += this.OnComponentOutputValueConstraintsUpdated;
                return;
            }

            MappingTreeNodeViewModel componentCategoryNode = this.componentVariableRootNode.CreateChildNode(component.Name, -1);

            componentCategoryNode.ImageUri = component.IconUri.OriginalString;
            // The full array is passed here, because OutputValueConstraintsUpdate applies the same
            // Object and Array filter itself.
            this.OutputValueConstraintsUpdate(component.OutputValueConstraints, componentCategoryNode);

            // Subscribing after the nodes exist lets later updates rebuild this category in place.
            component.OutputValueConstraintsUpdated += this.OnComponentOutputValueConstraintsUpdated;
        }

        private void RemoveComponentVariables(ComponentModel component)
        {
            // Unsubscribing first stops a later update from this component from recreating its
            // category.
            component.OutputValueConstraintsUpdated -= this.OnComponentOutputValueConstraintsUpdated;

            // The category is looked up by label, which CreateChildNode was given as
            // component.Name. A component that never got a category yields null here.
            MappingTreeNodeViewModel itemToRemove = this.componentVariableRootNode.Children.FirstOrDefault((MappingTreeNodeViewModel node) => node.Label == component.Name);
            this.componentVariableRootNode.DisposeChild(itemToRemove);
        }

        /// <summary>
        /// Rebuilds one component's category from args.NewValues. It finds the category by name or
        /// creates it with the component's icon, disposes every existing child, then adds the new
        /// scalar values.
        /// </summary>
        private void OnComponentOutputValueConstraintsUpdated(object sender, IOValueConstraintEventArgs args)
        {
            var component = (ComponentModel)sender;
            // The category is found by the component's name, so a component renamed after being
            // added would not be found and a new category would be created.
            MappingTreeNodeViewModel componentCategoryNode = this.componentVariableRootNode.Children.FirstOrDefault(node => node.Label == component.Name);
            if (componentCategoryNode == null)
            {
                componentCategoryNode = this.componentVariableRootNode.CreateChildNode(component.Name, -1);
                componentCategoryNode.ImageUri = component.IconUri.OriginalString;
            }
            // The nodes already in the category are removed before the new values are added.
            foreach (MappingTreeNodeViewModel child in componentCategoryNode.Children.ToList())
            {
                // The loop runs over a ToList copy so that DisposeChild can remove children from
                // the collection without breaking the enumeration.
                componentCategoryNode.DisposeChild(child);
            }
            // When every new value is Object or Array, the category stays in place with no
            // children.
            this.OutputValueConstraintsUpdate(args.NewValues, componentCategoryNode);
        }

        /// <summary>
        /// Adds one property node for each constraint whose IOType is neither Object nor Array, and
        /// skips the rest.
        /// </summary>
        private void OutputValueConstraintsUpdate(IOValueConstraint[] outputValueConstraints, MappingTreeNodeViewModel componentVariablesRoot)
        {
            foreach (IOValueConstraint ioValueConstraint in outputValueConstraints)
            {
                if (ioValueConstraint.IOType != IoType.Object && ioValueConstraint.IOType != IoType.Array)
                {
                    // ComponentName is taken from the category label, which is the component's
                    // name, and the variable type is converted from the constraint's IOType.
                    MappingPropertyModel model = new MappingPropertyModel(MappingIOModel.InputOutput.Output)
                    {
                        ComponentName = componentVariablesRoot.Label,
                        PropertyName = ioValueConstraint.Key,
                        Type = MappingIOModel.IOTypeToVariableType(ioValueConstraint.IOType)
                    };

                    HtmlBuilderPropertyNodeViewModel.CreateHtmlBuilderPropertyNode(componentVariablesRoot, model, -1);
                }
            }
        }
    }
}
