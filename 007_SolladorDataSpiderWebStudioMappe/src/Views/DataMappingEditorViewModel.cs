/*
 * Drives a data-mapping editor for one variable-processing component. The input tree is built from
 * input schemas, script variables and per-component variables, and the output tree from the output
 * schema and output script variables. Each Init method creates a labelled group node under a tree
 * root and fills it. Model events then add, rebuild, remove or reorder child nodes; nodes created
 * by events are passed to BindMappingTreeItem, and removed ones go to UnbindMappingTreeItem first.
 * Tree-node settings are restored from the studio context at the end of Initialize and saved back
 * on dispose, keyed by script and component ID.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Resources;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Mapper;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Mapper.Views
{
	/// <summary>
	/// Editor view model for one VariableProcessingComponentModel. Both the base constructor call
	/// and the MappingModel property cast that component's mapping model to MappingModel, so it
	/// must be one.
	/// </summary>
	public class DataMappingEditorViewModel : MappingEditorViewModel
	{
		/// <summary>
		/// The component being edited. It supplies the title, the icon, the settings key, and the
		/// context passed when schema nodes are created.
		/// </summary>
		protected readonly VariableProcessingComponentModel variableProcessingComponentModel;

		/// <summary>
		/// Roots of the five top-level groups. Each is null until its Init method runs, which is
		/// why OnDispose checks each for null. The input data and output schema roots are created
		/// once and reused on later calls.
		/// </summary>
		protected MappingTreeNodeViewModel inputDataRoot;
		protected MappingTreeNodeViewModel inputScriptVariablesRoot;
		protected MappingTreeNodeViewModel componentVariablesRoot;
		protected MappingTreeNodeViewModel outputSchemaRoot;
		protected MappingTreeNodeViewModel outputScriptVariablesRoot;

		#region Commands

		/// <summary>
		/// These are created in SetupAdditionalToolMenuItems. CreateInputSchemaNode,
		/// InputSchemaUpdated, AddOutputSchema and OutputSchemaUpdated set IsEnabled on the load
		/// commands, so the commands must exist before any schema node is built.
		/// </summary>
		private SimpleCommand loadInputSchemaCommand;
		private SimpleCommand loadOutputSchemaCommand;
		private SimpleCommand editCustomLogicCommand;

		/// <summary>
		/// Created in Initialize, before base.Initialize, so the set-temporary-schema menu items
		/// added in InitInputSchema and InitOutputSchema have a command to attach. They are
		/// disabled as soon as a schema node is built.
		/// </summary>
		private SimpleCommand addTemporaryInputSchemaCommand;
		private SimpleCommand addTemporaryOutputSchemaCommand;

		#endregion Commands

		/// <summary>
		/// Tracks which input schemas already have OnInputSchemaRootElementUpdated attached, so
		/// repeated CreateInputSchemaNode calls for the same schema subscribe only once. Key and
		/// value are the same object; only the key lookup is used. RemoveInputSchema drops the
		/// entry.
		/// </summary>
		private Dictionary<InputSchemaModel, InputSchemaModel> inputSchemaRootElementUpdatedHandlerAdded = new Dictionary<InputSchemaModel, InputSchemaModel>();

		#region Ctor

		/// <summary>
		/// Subscribes to document events based on what the document supports. In single-input mode,
		/// relation changes on the one input schema trigger InputSchemaUpdated. In multiple-input
		/// mode, schema moves reorder the schema nodes. Output root-element and relation events are
		/// watched only when output is supported.
		/// </summary>
		public DataMappingEditorViewModel(DesignerContext designerContext, VariableProcessingComponentModel vpCompoenentModel)
			: base(designerContext, ((MappingModel)vpCompoenentModel.MappingModel).MappingDocument)
		{
			this.variableProcessingComponentModel = vpCompoenentModel;

			if (this.MappingDocumentModel.SupportInput)
			{
				this.MappingDocumentModel.InputSchemaAdded += this.OnInputSchemaAdded;
				this.MappingDocumentModel.InputSchemaRemoved += this.OnInputSchemaRemoved;

				if (!this.MappingDocumentModel.SupportMultipleInput)
                    this.MappingDocumentModel.InputSchema.RelationsChanged += this.OnInputSchemaUpdated;
				else
					this.MappingDocumentModel.InputSchemaMoved += this.OnInputSchemaMoved;
			}

			if (this.MappingDocumentModel.SupportOutput)
			{
				this.MappingDocumentModel.OutputSchema.RootElementUpdated += this.OnOutputRootElementSchemaUpdated;
                this.MappingDocumentModel.OutputSchema.RelationsChanged += this.OnOutputRelationsChanged;
			}
		}

		/// <summary>
		/// Builds the studio-context key for saved tree settings as "{script ID}_{component ID}".
		/// For example, script ID S1 and component ID C3 give "S1_C3", so each component in each
		/// script keeps its own settings.
		/// </summary>
		private static string CreateKeyName(ComponentModel component)
		{
			return string.Format("{0}_{1}", component.Script.ScriptModel.ID, component.ID);
		}

		#endregion Ctor

		#region Override protected

		/// <summary>
		/// Creates the temporary-schema commands first, so they exist when the base initialization
		/// builds the trees. Saved tree settings are applied last, once the trees built by the base
		/// initialization are in place.
		/// </summary>
		public override void Initialize()
		{
			this.addTemporaryInputSchemaCommand = new SimpleCommand()
			{
				ExecuteAction =(param) => 
				{
					// Passing true builds a node even when the schema has neither a root element
					// nor an input component. Setting IsModified marks the schema as changed.
					this.CreateInputSchemaNode(this.MappingDocumentModel.InputSchema, true);
					this.MappingDocumentModel.InputSchema.IsModified = true;
				}
			};

			this.addTemporaryOutputSchemaCommand = new SimpleCommand()
			{
				ExecuteAction = (param) =>
				{
					this.AddOutputSchema(this.MappingDocumentModel.OutputSchema);
					this.MappingDocumentModel.OutputSchema.IsModified = true;
				}
			};

			base.Initialize();

			this.LoadMappingSetting();
		}

		/// <summary>
		/// Does nothing and does not call the base implementation. The groups are created through
		/// the public Init methods of this class.
		/// </summary>
		protected override void InitTrees()
		{
		}

		/// <summary>
		/// Creates both load-schema commands whether or not their menu items are added, because
		/// schema-node code later toggles their IsEnabled. With output support, the menu gets the
		/// three link commands plus both load commands; without it, only loading the input schema
		/// is offered.
		/// </summary>
		protected override void SetupAdditionalToolMenuItems(List<CommandMenuItemViewModel> additionalToolMenuItems)
		{
			this.loadInputSchemaCommand = new SimpleCommand()
			{
				ExecuteAction = (param) => { this.LoadSchema(MappingIOModel.InputOutput.Input); }
			};

			this.loadOutputSchemaCommand = new SimpleCommand()
			{
				ExecuteAction = (param) => { this.LoadSchema(MappingIOModel.InputOutput.Output); }
			};

			if (this.MappingDocumentModel.SupportOutput)
			{
				additionalToolMenuItems.Add(new CommandMenuItemViewModel(MapperStrings.AddLinksByName, _ => this.AddLinksByName()));
				additionalToolMenuItems.Add(new CommandMenuItemViewModel(MapperStrings.AddLinksByOrder, _ => this.AddLinksByOrder()));
				additionalToolMenuItems.Add(new CommandMenuItemViewModel(MapperStrings.AddLinksByFile, _ => this.AddLinksByFile()));
				additionalToolMenuItems.Add(new CommandMenuItemViewModel(MapperStrings.LoadInputSchema, this.loadInputSchemaCommand));
				additionalToolMenuItems.Add(new CommandMenuItemViewModel(MapperStrings.LoadOutputSchema, this.loadOutputSchemaCommand));
			}
			else
			{
				additionalToolMenuItems.Add(new CommandMenuItemViewModel(MapperStrings.LoadInputSchema, this.loadInputSchemaCommand));
			}
		}

		protected override void OnDispose()
		{
			// Runs first, because SaveMappingSetting reads the tree root nodes, and those nodes
			// are disposed at the end of this method.
			this.SaveMappingSetting();

			if (this.inputDataRoot != null)
			foreach (var node in this.inputDataRoot)
			{
				// Only InputSchemaNodeViewModel children carry the root-element handler that
				// CreateInputSchemaNode attached to their schema.
				if (node is InputSchemaNodeViewModel)
					((InputSchemaNodeViewModel)node).InputSchema.RootElementUpdated -= this.OnInputSchemaRootElementUpdated;
			}
			
			if (this.MappingDocumentModel.SupportInput)
			{
				this.MappingDocumentModel.InputSchemaAdded -= this.OnInputSchemaAdded;
				this.MappingDocumentModel.InputSchemaRemoved -= this.OnInputSchemaRemoved;

				if (!this.MappingDocumentModel.SupportMultipleInput)
                    this.MappingDocumentModel.InputSchema.RelationsChanged -= this.OnInputSchemaUpdated;
			}

			if (this.MappingDocumentModel.SupportOutput)
			{
				this.MappingDocumentModel.OutputSchema.RootElementUpdated -= this.OnOutputRootElementSchemaUpdated;
                this.MappingDocumentModel.OutputSchema.RelationsChanged -= this.OnOutputRelationsChanged;
			}

			if (this.inputDataRoot != null)
				this.inputDataRoot.Dispose();

			if (this.inputScriptVariablesRoot != null)
				this.inputScriptVariablesRoot.Dispose();

			if (this.componentVariablesRoot != null)
				this.componentVariablesRoot.Dispose();

			if (this.outputSchemaRoot != null)
				this.outputSchemaRoot.Dispose();

			if (this.outputScriptVariablesRoot != null)
				this.outputScriptVariablesRoot.Dispose();
		}

		#endregion Override protected

		#region Private methods

		private void LoadMappingSetting()
		{
			var studioContext = this.StudioContext;
			// Nothing is applied when no setting was stored under this component's key, or when
			// the stored value is not a DataMappingSetting.
			var mappingSetting = studioContext.GetAttribute(CreateKeyName(this.variableProcessingComponentModel)) as DataMappingSetting;

			if (mappingSetting == null)
				return;

			mappingSetting.ApplyInputTreeNodeSetting(this.InputTree.RootNode);
			mappingSetting.ApplyOutputTreeNodeSetting(this.OutputTree.RootNode);
		}

		private void SaveMappingSetting()
		{
			// Captures the current state of both trees into a new DataMappingSetting and stores it
			// under the same key that LoadMappingSetting reads.
			var mappingSetting = new DataMappingSetting();

			mappingSetting.SetInputTreeNodeSetting(this.InputTree.RootNode);
			mappingSetting.SetOutputTreeNodeSetting(this.OutputTree.RootNode);

			var studioContext = this.StudioContext;
			studioContext.SetAttribute(CreateKeyName(this.variableProcessingComponentModel), mappingSetting);
		}

		#endregion Private methods

		#region Properties
		
		public MappingModel MappingModel
		{
            // Casts on every access. If the component's mapping model is not a MappingModel, this
            // throws InvalidCastException.
            get { return (MappingModel)this.variableProcessingComponentModel.MappingModel; }
        }

        public ScriptContent ScriptContent
        {
            get { return this.MappingModel.Script; }
        }

		public override DataModel RelatedModel
		{
			get { return this.variableProcessingComponentModel; }
		}

		public override string Title
		{
			get { return this.variableProcessingComponentModel.Name; }
		}

		public override string IconUri
		{
			get { return this.variableProcessingComponentModel.IconUri.OriginalString; }
		}

		/// <summary>
		/// A subclass returning false keeps the set-temporary-schema menu item off the input data
		/// root.
		/// </summary>
		public virtual bool SupportsTemporaryInputSchema
		{
			get { return true; }
		}

		/// <summary>
		/// A subclass returning false keeps the set-temporary-schema menu item off the output
		/// schema root.
		/// </summary>
		public virtual bool SupportsTemporaryOutputSchema
		{
			get { return true; }
		}

		protected MappingTreeNodeViewModel InputDataRoot
		{
			get { return this.inputDataRoot; }
		}

		protected MappingTreeNodeViewModel InputScriptVariablesRoot
		{
			get { return this.inputScriptVariablesRoot; }
		}

		protected MappingTreeNodeViewModel ComponentVariablesRoot
		{
			get { return this.componentVariablesRoot; }
		}

		protected MappingTreeNodeViewModel OutputSchemaRoot
		{
			get { return this.outputSchemaRoot; }
		}

		protected MappingTreeNodeViewModel OutputScriptVariablesRoot
		{
			get { return this.outputScriptVariablesRoot; }
		}

		#endregion Properties
		#region Commands

		/// <summary>
		/// Add links from the selected node in the input-data tree
		/// to the selected node in the output-data tree matching node's name.
		/// </summary>
		public void AddLinksByName()
		{
			// A current layer canvas is required, because the new links are placed on its layer.
			Assert.NotNull(this.currentLayerCanvasViewModel, "currentLayerCanvasViewModel");

            // Exactly one node must be selected in each tree, and both must be element nodes. No
            // selection, several selected nodes, or a schema or variable node only produces a
            // warning and changes nothing.
            if (this.InputTree.SelectedNodes.Count != 1 || this.OutputTree.SelectedNodes.Count != 1 ||
				!(this.InputTree.SelectedNodes[0] is ElementIONodeViewModel) ||
				!(this.OutputTree.SelectedNodes[0] is ElementIONodeViewModel))
			{
				UserNotification.Warning(MapperStrings.AddLinksByName,
					MapperStrings.NotSelectedLinkSourceOrTargetError);
			}
			else
			{
				this.MappingModel.MappingDocument.AddLinksByName(
					((ElementIONodeViewModel)this.InputTree.SelectedNodes[0]).SchemaElementModel,
					((ElementIONodeViewModel)this.OutputTree.SelectedNodes[0]).SchemaElementModel,
                    this.currentLayerCanvasViewModel.Layer);
			}
		}

		/// <summary>
		/// Add links from the selected node in the input-data tree
		/// to the selected node in the output-data tree matching nodes' order.
		/// </summary>
		public void AddLinksByOrder()
		{
            Assert.NotNull(this.currentLayerCanvasViewModel, "currentLayerCanvasViewModel");

			// Uses the same selection rule as AddLinksByName. The mapping document pairs the
			// elements by their position rather than their name.
			if (this.InputTree.SelectedNodes.Count != 1 || this.OutputTree.SelectedNodes.Count != 1 ||
				!(this.InputTree.SelectedNodes[0] is ElementIONodeViewModel) ||
				!(this.OutputTree.SelectedNodes[0] is ElementIONodeViewModel))
			{
				UserNotification.Warning(MapperStrings.AddLinksByOrder,
					MapperStrings.NotSelectedLinkSourceOrTargetError);
			}
			else
			{
				this.MappingModel.MappingDocument.AddLinksByOrder(
					((ElementIONodeViewModel)this.InputTree.SelectedNodes[0]).SchemaElementModel,
					((ElementIONodeViewModel)this.OutputTree.SelectedNodes[0]).SchemaElementModel,
                    this.currentLayerCanvasViewModel.Layer);
			}
		}

		/// <summary>
		/// Load Property File and create links from the selected node in the input-data tree
		/// to the selected node in the output-data tree matching Property Name and output model name.
		/// </summary>
		public void AddLinksByFile()
		{
			Assert.NotNull(this.currentLayerCanvasViewModel, "currentLayerCanvasViewModel");

			// Uses the same selection rule as the other link commands. It is checked before the
			// file dialog opens, so a bad selection never prompts for a file.
			if (this.InputTree.SelectedNodes.Count != 1 || this.OutputTree.SelectedNodes.Count != 1 ||
				!(this.InputTree.SelectedNodes[0] is ElementIONodeViewModel) ||
				!(this.OutputTree.SelectedNodes[0] is ElementIONodeViewModel))
			{
				UserNotification.Warning(MapperStrings.AddLinksByFile,
					MapperStrings.NotSelectedLinkSourceOrTargetError);
				return;
			}

			var dialog = new System.Windows.Controls.OpenFileDialog();
			// Cancelling the dialog returns without reading anything or changing the mapping.
			if (dialog.ShowDialog() != true)
			{
				return;
			}

			string content;
			using (var fileStream = dialog.File.OpenRead())
			{
				// The whole file is read into a single buffer and handed to the property service
				// as a Base64 string. Parsing happens in the service, not here.
				var bytes = new byte[fileStream.Length];
				fileStream.Read(bytes, 0, (int)fileStream.Length);
				content = Convert.ToBase64String(bytes);
			}

			IPropertyService propertyService = this.DesignerContext.GetService<IPropertyService>();
			// The callback runs asynchronously. The selected nodes and the current layer are taken
			// when the command is started, not when it runs.
			var sourceElement = ((ElementIONodeViewModel)this.InputTree.SelectedNodes[0]).SchemaElementModel;
			var targetElement = ((ElementIONodeViewModel)this.OutputTree.SelectedNodes[0]).SchemaElementModel;
			var layer = this.currentLayerCanvasViewModel.Layer;
			// Parsing completes in the callback, where the mapping document receives the parsed
			// properties together with the captured source element, target element and layer.
			propertyService.ParseJavaPropertiesAsync(this.DesignerContext.StudioContext, content, properties =>
			{
				this.MappingModel.MappingDocument.AddLinksByProperties(
					sourceElement,
					targetElement,
					layer,
					properties);
			});
		}
		#endregion

		#region Input schema

		/// <summary>
		/// Creates the input data root only on the first call, then adds one schema node per input.
		/// In multiple-input mode, each mapping input is resolved to a schema by its source ID and
		/// source name; otherwise the document's single input schema is used. The nodes built here
		/// are not bound.
		/// </summary>
		public void InitInputSchema()
		{
			if (this.inputDataRoot == null)
			{
				this.inputDataRoot = this.InputTree.RootNode
					.CreateChildNode(MapperStrings.SchemaInputData, -1);
				this.inputDataRoot.IsExpanded = true;

				if (this.SupportsTemporaryInputSchema)
				{
					this.inputDataRoot.CommandItems
						.Add(new CommandMenuItemViewModel(MapperStrings.SchemaContextMenuSetTemporarySchema,
						this.addTemporaryInputSchemaCommand));
				}
			}

			// A schema with neither a root element nor an input component produces no node here,
			// because CreateInputSchemaNode returns null for it.
			if (this.MappingModel.SupportsMultipleInput)
			{
				foreach (var input in this.MappingModel.Inputs)
				{
					var inputSchema = this.MappingDocumentModel.GetInputSchema(input.FromID, input.FromName);
					this.CreateInputSchemaNode(inputSchema);
				}
			}
			else
			{
				this.CreateInputSchemaNode(this.MappingDocumentModel.InputSchema);
			}
		}

		/// <summary>
		/// Attaches the root-element handler before the emptiness check. That way, a schema that
		/// gets no node now still triggers InputSchemaUpdated once it gains a root element. The
		/// node is created under inputDataRoot, so InitInputSchema must have created that root
		/// first.
		/// </summary>
		public virtual InputSchemaNodeViewModel CreateInputSchemaNode(InputSchemaModel inputSchema, bool temporarySchema = false)
		{
			if (!this.inputSchemaRootElementUpdatedHandlerAdded.ContainsKey(inputSchema))
			{
				inputSchema.RootElementUpdated += this.OnInputSchemaRootElementUpdated;
				this.inputSchemaRootElementUpdatedHandlerAdded.Add(inputSchema, inputSchema);
			}

			if (inputSchema.RootElement == null && inputSchema.InputComponent == null && !temporarySchema)
				return null;

			var inputNode = InputSchemaNodeViewModel.CreateInputSchemaNode(this.inputDataRoot, inputSchema, this.variableProcessingComponentModel);
			
			// This per-node command always loads this node's schema, unlike the LoadSchema method,
			// which depends on the current selection in multiple-input mode.
			inputNode.LoadSchemaCommand = new SimpleCommand()
			{
				ExecuteAction = (param) => { this.MapperContext.MapperUiService.LoadSchema(this.MappingModel.Script, this.variableProcessingComponentModel.Name, inputSchema); }
			};
			inputNode.AddRootElementCommand = new SimpleCommand()
			{
				ExecuteAction = (param) => { inputSchema.CreateRootElement(); }
			};

			// A schema node now exists, so the add-temporary-schema command is turned off. Loading
			// stays available only while CanEditSchema holds, and it is re-checked on each
			// relation change.
			this.addTemporaryInputSchemaCommand.IsEnabled = false;
			this.loadInputSchemaCommand.IsEnabled = inputSchema.CanEditSchema;
			inputSchema.RelationsChanged += (s, e) =>
			{
				this.loadInputSchemaCommand.IsEnabled = inputSchema.CanEditSchema;
			};

			if (inputSchema.RootElement != null)
			{
				// The element subtree is created but not bound here. OnInputSchemaAdded binds the
				// returned node, and InputSchemaUpdated binds the whole root after
				// InitInputSchema.
				this.CreateElementIONode(this.InputTree, inputSchema, inputNode, inputSchema.RootElement);
			}

			this.inputDataRoot.IsExpanded = true;

			return inputNode;
		}

		public void RemoveInputSchema(InputSchemaModel inputSchema)
		{
			// Removing the entry means a later CreateInputSchemaNode for the same schema
			// subscribes again.
			this.inputSchemaRootElementUpdatedHandlerAdded.Remove(inputSchema);
			inputSchema.RootElementUpdated -= this.OnInputSchemaRootElementUpdated;

			InputSchemaNodeViewModel node = null;
			// Matches children by InputSchema reference. If several children show the same schema,
			// the last match is the one disposed.
			foreach (InputSchemaNodeViewModel child in this.inputDataRoot)
			{
				if (child.InputSchema == inputSchema)
					node = child;
			}
			this.inputDataRoot.DisposeChild(node);
		}

		/// <summary>
		/// Creates a new component-variable root on each call, with one node per script component
		/// that has mapping variables. Nodes from the initial loop are not bound, while components
		/// added later are bound as soon as their node exists.
		/// </summary>
		public void InitComponentVariable()
		{
			this.componentVariablesRoot = this.InputTree.RootNode
				.CreateChildNode(MapperStrings.SchemaComponentVariable, -1);
			this.componentVariablesRoot.IsExpanded = true;
			
			foreach (var component in this.MappingModel.Script.Components)
			{
				this.CreateComponentVariablesNode(component);
			}

			this.MappingModel.Script.Components.ChildModelAdded += (sender, args) =>
			{
				var inputComponent = this.CreateComponentVariablesNode(args.Target);

				if (inputComponent != null)
					this.BindMappingTreeItem(inputComponent);
			};

			// Only components that actually got a node are unbound. RemoveComponentVariablesNode
			// returns null when no node carries the component's name.
			this.MappingModel.Script.Components.ChildModelRemoved += (sender, args) =>
			{
				var inputComponent = this.RemoveComponentVariablesNode(args.Target);

				if (inputComponent != null)
					this.UnbindMappingTreeItem(inputComponent);
			};
		}

		private void OnComponentOutputValueConstraintsUpdated(object sender, IOValueConstraintEventArgs ioValueConstraintEventArgs)
		{
			// The component's node is found by matching its label to the component name. If two
			// components share a name, this resolves to the first node.
			var component = (ComponentModel)sender;

			var componentNode = this.componentVariablesRoot.Children.FirstOrDefault(item => item.Label == component.Name);
			if (componentNode == null)
				return;

			var propNodes = componentNode.Children.OfType<MappingPropertyNodeViewModel>().ToArray();

			// A key change only renames the property node whose label equals the previous key,
			// then stops. No diff is computed in that case.
			if (ioValueConstraintEventArgs.EventType == IOValueConstraintEventArgs.Type.KeyChanged)
			{
				var propNode = propNodes.FirstOrDefault(node => node.Label == ioValueConstraintEventArgs.PreviousKey);
				if (propNode != null)
					propNode.SetPropertyName(ioValueConstraintEventArgs.NewKey);
				
				return;
			}

			var oldProps = propNodes.Select(node => node.RelatedModel).OfType<MappingPropertyModel>().ToArray();
			var newProps = this.MappingModel.GetComponentVariables(component.ID);

			// Diffs property names instead of rebuilding, so unchanged properties keep their
			// nodes. For example, shown {A, B} and current {B, C} give removed {A} and added {C};
			// the node for B is left as it is.
			var removedNames = GetRemovedComponentProps(oldProps, newProps);
			foreach (var propNode in propNodes.Where(node => removedNames.Contains(node.Label)))
			{
				this.UnbindMappingTreeItem(propNode);
				componentNode.DisposeChild(propNode);
			}

			var addedNames = GetAddedComponentProps(oldProps, newProps);
			foreach (var addedProp in addedNames)
			{
				// Every added name was taken from newProps, so First finds a match. If newProps
				// repeats a name, the first property with that name is used.
				var newProp = newProps.First(prop => prop.PropertyName == addedProp);
				var propNode = MappingPropertyNodeViewModel.CreatePropertyNode(componentNode, newProp);
				this.BindMappingTreeItem(propNode);
			}
		}
		
		/// <summary>
		/// Returns the names present in oldProps but absent from newProps, comparing only
		/// PropertyName. The cost is the product of the two array lengths.
		/// </summary>
		private static string[] GetRemovedComponentProps(MappingPropertyModel[] oldProps, MappingPropertyModel[] newProps)
		{
			var removedProps = new List<string>();
			foreach (var oldProp in oldProps)
			{
				if (!newProps.Any(newProp => newProp.PropertyName == oldProp.PropertyName))
				{
					removedProps.Add(oldProp.PropertyName);
				}
			}
			return removedProps.ToArray();
		}
		
		/// <summary>
		/// Returns the names present in newProps but absent from oldProps. It mirrors
		/// GetRemovedComponentProps with the roles swapped.
		/// </summary>
		private static string[] GetAddedComponentProps(MappingPropertyModel[] oldProps, MappingPropertyModel[] newProps)
		{
			var addedProps = new List<string>();
			foreach (var newProp in newProps)
			{
				if (!oldProps.Any(oldProp => oldProp.PropertyName == newProp.PropertyName))
				{
					addedProps.Add(newProp.PropertyName);
				}
			}
			return addedProps.ToArray();
		}

		/// <summary>
		/// Creates the input script-variable group and mirrors InputScriptVariables. The initial
		/// nodes are left unbound, and variables added later are bound immediately.
		/// </summary>
		public void InitInputScriptVariable()
		{
			this.inputScriptVariablesRoot = this.InputTree.RootNode
				.CreateChildNode(MapperStrings.SchemaScriptVariable, -1);
			this.inputScriptVariablesRoot.IsExpanded = true;
			
			foreach (var variable in this.MappingModel.InputScriptVariables)
			{
				MappingVariableNodeViewModel.CreateVariableNode(this.inputScriptVariablesRoot, variable);
			}

			this.MappingModel.InputScriptVariables.ChildModelAdded += (s, e) =>
			{
				var variableNode = MappingVariableNodeViewModel.CreateVariableNode(this.inputScriptVariablesRoot, e.Target);
				this.BindMappingTreeItem(variableNode);
			};

			this.MappingModel.InputScriptVariables.ChildModelRemoved += (s, e) =>
			{
				// A removed variable's node is found by matching its label to the variable name,
				// then unbound before being disposed.
				var variableNode = this.inputScriptVariablesRoot.Children.OfType<MappingVariableNodeViewModel>()
					.FirstOrDefault(item => item.Label == e.Target.Name);

				this.UnbindMappingTreeItem(variableNode);
				this.inputScriptVariablesRoot.DisposeChild(variableNode);
			};
		}

		#endregion Input schema

		#region Output schema

		/// <summary>
		/// Creates the output schema root only once. A schema node is added only when the output
		/// schema has relations or a root element; otherwise the root stays empty until
		/// OutputSchemaUpdated or OnOutputRelationsChanged calls back in.
		/// </summary>
		public void InitOutputSchema()
		{
			if (this.outputSchemaRoot == null)
			{
				this.outputSchemaRoot = this.OutputTree.RootNode
					.CreateChildNode(MapperStrings.SchemaOutputData, -1);
				this.outputSchemaRoot.IsExpanded = true;

				if (this.SupportsTemporaryOutputSchema)
				{
					this.outputSchemaRoot.CommandItems
						.Add(new CommandMenuItemViewModel(MapperStrings.SchemaContextMenuSetTemporarySchema,
						this.addTemporaryOutputSchemaCommand));
				}
			}

			var outputSchema = this.MappingModel.MappingDocument.OutputSchema;
			if (outputSchema.OutputRelations.Length == 0 && outputSchema.RootElement == null)
				return;

			this.AddOutputSchema(outputSchema);
		}

		/// <summary>
		/// Creates the output script-variable group and keeps it in step with OutputScriptVariables
		/// in the same way as the input side.
		/// </summary>
		public void InitOutputScriptVariable()
		{
			this.outputScriptVariablesRoot = this.OutputTree.RootNode
				.CreateChildNode(MapperStrings.SchemaScriptVariable, -1);
			this.outputScriptVariablesRoot.IsExpanded = true;
			
			foreach (var variable in this.MappingModel.OutputScriptVariables)
			{
				MappingVariableNodeViewModel.CreateVariableNode(this.outputScriptVariablesRoot, variable);
			}

			this.MappingModel.OutputScriptVariables.ChildModelAdded += (s, e) =>
			{
				var variableNode = MappingVariableNodeViewModel.CreateVariableNode(this.outputScriptVariablesRoot, e.Target);
				this.BindMappingTreeItem(variableNode);
			};

			this.MappingModel.OutputScriptVariables.ChildModelRemoved += (s, e) =>
			{
				var variableNode = this.outputScriptVariablesRoot.Children.OfType<MappingVariableNodeViewModel>()
					.FirstOrDefault(item => item.Label == e.Target.Name);
				
				this.UnbindMappingTreeItem(variableNode);
				this.outputScriptVariablesRoot.DisposeChild(variableNode);
			};
		}

		#endregion Output schema

		#region Tool palette

		/// <summary>
		/// Extends the base categories inside the base callback, then passes them to loaded. With
		/// custom logic support, a category is added that holds a create item, one subcategory per
		/// group, and one item per definition. When the project has no definitions object, the
		/// category holds only the create item.
		/// </summary>
		public override void LoadToolPaletteItemCategories(Action<List<PaletteItemCategoryViewModel>> loaded)
		{
			base.LoadToolPaletteItemCategories((categories) =>
			{
				if (this.SupportsCustomLogic)
				{
					var customLogicCategory = new PaletteItemCategoryViewModel(CustomLogicStrings.PalletCategoryCustomLogic);

					customLogicCategory.AddPaletteItem(new CustomLogicIconPaletteItemViewModel(
						this.MapperContext.Services, this.MappingDocumentModel.MappingType.Expression(),
						this.CreateCustomLogicDefinition));

					var customLogicDefinitions = (CustomLogicDefinitions)this.Project.CustomLogicDefinitions;
					if (customLogicDefinitions != null)
					{
						foreach (var groupDefinition in customLogicDefinitions.Groups)
						{
							this.AddGroupCategory(customLogicCategory, customLogicDefinitions, groupDefinition.Name);
						}

						// Group additions and removals arrive through the "groups" string-list
						// field. Subcategories are found again by matching their label to the
						// group name.
						var groupsField = (StringListField)customLogicDefinitions.Fields["groups"];
						groupsField.Added += (s, e) => this.AddGroupCategory(customLogicCategory, customLogicDefinitions, (string)e.NewValue);

						var removedGroupField = (StringListField)customLogicDefinitions.Fields["groups"];
						removedGroupField.Removed += (s, e) =>
						{
							var groupCategory = customLogicCategory.SubCategories.FirstOrDefault(subcat => subcat.Label == (string)e.NewValue);
							if (groupCategory != null)
								customLogicCategory.RemoveSubCategory(groupCategory);
						};

						// A renamed group keeps its existing subcategory; only its label changes.
						customLogicDefinitions.GroupNameChanged += (s, e) =>
						{
							var category = customLogicCategory.SubCategories.FirstOrDefault(c => c.Label == e.OldValue);
							if (category != null)
								category.Label = e.NewValue;
						};

						// Definitions are added after every group subcategory exists, because
						// grouped definitions look up their subcategory by label.
						foreach (var customLogicDefinition in customLogicDefinitions)
						{
							this.AddCustomLogicDefinitionPaletteItem(customLogicCategory, customLogicDefinitions,
								customLogicDefinition);
						}
						
						customLogicDefinitions.ChildModelAdded += (s, e) =>
						{
							this.AddCustomLogicDefinitionPaletteItem(customLogicCategory, customLogicDefinitions, e.Target);
						};
					}

					categories.Add(customLogicCategory);
				}

				loaded(categories);
			});
		}

		/// <summary>
		/// Ties the subcategory back to the definitions. Its delete item removes the group named by
		/// the subcategory's current label, and editing the label renames the group from the old
		/// value to the new one.
		/// </summary>
		private void AddGroupCategory(PaletteItemCategoryViewModel customLogicCategory, 
			CustomLogicDefinitions customLogicDefinitions, string groupName)
		{
			var groupCategory = new PaletteItemSubCategoryViewModel(groupName, false);
			groupCategory.AddCommandItem(CustomLogicStrings.PaletteItemMenuDelete, () =>
			{
				customLogicDefinitions.RemoveGroup(groupCategory.Label);
			});

			groupCategory.LabelChanged += (s, e) =>
			{
				customLogicDefinitions.RenameGroup(e.OldValue, e.NewValue);
			};

			customLogicCategory.AddSubCategory(groupCategory);
		}

		private void AddCustomLogicDefinitionPaletteItem(PaletteItemCategoryViewModel customLogicCategory, 
			CustomLogicDefinitions customLogicDefinitions,
			CustomLogicDefinition definition)
		{
			// The open action captures the ID rather than the definition object.
			var definitionId = definition.ID;
			CustomLogicIconPaletteItemViewModel paletteItem = null;

			// When Group is empty, the item is placed directly in the custom logic category.
			// Otherwise it goes into the subcategory whose label equals Group.
			if (definition.Group == "")
			{
				paletteItem = new CustomLogicIconPaletteItemViewModel(
					this.MapperContext.Services,
					definition, this.MappingDocumentModel.MappingType.Expression(),
					() =>
					{
						this.OpenCustomLogicDefinition(definitionId);
					},
					null,
					new SimpleCommand()
					{
						ExecuteAction = (param) =>
						{
							customLogicDefinitions.RemoveDefinition(definition);
							customLogicCategory.RemovePaletteItem(paletteItem);
						}
					});


				// Added through ThreadUtil.InvokeInMainThread, whereas the grouped branch adds its
				// item directly.
				ThreadUtil.InvokeInMainThread(() => customLogicCategory.AddPaletteItem(paletteItem));

				// Runs once, on the first change of the group field. It removes the item and calls
				// this method again so the item is placed according to the new group, then
				// detaches itself so later changes don't trigger it again.
				FieldValueChangedHandler handler = null;
				handler = (s, e) =>
				{
					customLogicCategory.RemovePaletteItem(paletteItem);
					this.AddCustomLogicDefinitionPaletteItem(customLogicCategory, customLogicDefinitions, definition);

					definition.Fields["group"].FieldValueChanged -= handler;
				};
				definition.Fields["group"].FieldValueChanged += handler;
			}
			else
			{
				// The subcategory must already exist for this group. AddGroupCategory creates one
				// per group before definitions are added.
				var subCategory = ArrayUtil.Find(customLogicCategory.SubCategories,
					sub => sub.Label == definition.Group);

				paletteItem = new CustomLogicIconPaletteItemViewModel(
					this.MapperContext.Services,
					definition, this.MappingDocumentModel.MappingType.Expression(),
					() =>
					{
						this.OpenCustomLogicDefinition(definitionId);
					},
					this.editCustomLogicCommand,
					new SimpleCommand()
					{
						ExecuteAction = (param) =>
						{
							customLogicDefinitions.RemoveDefinition(definition);
							subCategory.RemovePaletteItem(paletteItem);
						}
					});
				
				subCategory.AddPaletteItem(paletteItem);
			}
		}

		#endregion Tool palette

		/// <summary>
		/// Picks the schema passed to MapperUiService.LoadSchema. In multiple-input mode, exactly
		/// one input schema node must be selected and its schema must be editable; otherwise a
		/// warning is shown and nothing loads. In single-input mode, the document's input schema is
		/// used with no check, and output always uses the output schema.
		/// </summary>
		public void LoadSchema(MappingIOModel.InputOutput inputOutput)
		{
			SchemaBaseModel loadSchema = null;

			switch (inputOutput)
			{
				case MappingIOModel.InputOutput.Input:
					{
						if (this.MappingDocumentModel.SupportMultipleInput)
						{
							if (this.InputTree.SelectedNodes.Count != 1
								|| !(this.InputTree.SelectedNodes[0] is InputSchemaNodeViewModel))
							{
								UserNotification.Warning(MapperStrings.SchemaReadSchema,
									MapperStrings.SchemaCantSpecifyInputComponentError);
								return;
							}
							
							loadSchema = ((InputSchemaNodeViewModel)this.InputTree.SelectedNodes[0]).InputSchema;
							if (!loadSchema.CanEditSchema)
							{
								UserNotification.Warning(MapperStrings.SchemaReadSchema,
									MapperStrings.SchemaInputComponentSchemaIsReadonlyError);
								return;
							}
						}
						else
						{
							loadSchema = this.MappingDocumentModel.InputSchema;
						}

						break;
                    }
				case MappingIOModel.InputOutput.Output:
					loadSchema = this.MappingDocumentModel.OutputSchema;
					break;
			}

			this.MapperContext.MapperUiService.LoadSchema(this.MappingModel.Script, this.variableProcessingComponentModel.Name, loadSchema);
		}

		#region Event handlers

		/// <summary>
		/// Root-element changes on any tracked input schema lead to InputSchemaUpdated, the same
		/// path that relation changes take in single-input mode.
		/// </summary>
		protected void OnInputSchemaRootElementUpdated(object sender, SchemaRootElementEventArgs args)
		{
			this.InputSchemaUpdated((InputSchemaModel)sender);
		}

		/// <summary>
		/// Recursively builds the node for a schema element, with attributes before child elements.
		/// It subscribes to the element's attribute and element collections and to the schema's
		/// relation changes, and detaches all of them when the node is disposed. Nodes from the
		/// initial recursion are not bound; nodes added later by events are bound.
		/// </summary>
		protected ElementIONodeViewModel CreateElementIONode(MappingTreeViewModel tree, SchemaBaseModel schema, MappingTreeNodeViewModel parent, SchemaElementModel model, int index = -1, bool sort = false)
		{
			var item = ElementIONodeViewModel.CreateElementNode(parent, model, index, sort);
			MappingSchemaMenuUtil.SetupElementIONodeCommandItems(item, schema, model, parent, tree.EditCommands);

			// A node's menu items depend on the schema's relations, so they are rebuilt whenever
			// those relations change.
			var relationChangedHandler = new EventHandler((s, e) =>
			{
				MappingSchemaMenuUtil.SetupElementIONodeCommandItems(item, schema, model, parent, tree.EditCommands);
			});
			schema.RelationsChanged += relationChangedHandler;

			var attributeAddedHandler = new ContainerModelHandler<SchemaAttributeModel>((s, e) =>
			{
				var attrItem = this.CreateAttributeIONode(tree, schema, item, e.Target, e.Index, true);
				this.BindMappingTreeItem(attrItem);
			});
			model.Attributes.ChildModelAdded += attributeAddedHandler;
			var attributeRemovedHandler = new ContainerModelHandler<SchemaAttributeModel>((s, e) =>
			{
				var attrItem = item.Children.OfType<AttributeIONodeViewModel>()
					.FirstOrDefault(ch => ch.Model == e.Target);
				Assert.NotNull(attrItem, string.Format("Remove: {0}: ViewModel for removed SchemaAttributeModel", e.Target.Name));

				this.UnbindMappingTreeItem(attrItem);
				item.DisposeChild(attrItem);
			});
			model.Attributes.ChildModelRemoved += attributeRemovedHandler;
			
			var elementAddedHandler = new ContainerModelHandler<SchemaElementModel>((s, e) =>
			{
				var elementModel = e.Target;
				// Attributes occupy the first positions under the node, so element indexes are
				// shifted by the attribute count. For example, with 2 attributes, an element
				// inserted at element index 1 goes to node position 3.
				var elementItem = this.CreateElementIONode(tree, schema, item, elementModel, 
					e.Index + model.Attributes.ChildCount, true);
				this.BindMappingTreeItem(elementItem);
			});
			model.Elements.ChildModelAdded += elementAddedHandler;
			var elementRemovedHandler = new ContainerModelHandler<SchemaElementModel>((s, e) =>
			{
				var elementItem = item.Children.OfType<ElementIONodeViewModel>()
					.FirstOrDefault(n => n.Model == e.Target);
				Assert.NotNull(elementItem, string.Format("Remove: {0}: ViewModel for removed SchemaElementModel", e.Target.Name));
				
				this.UnbindMappingTreeItem(elementItem);
				item.DisposeChild(elementItem);
			});
			model.Elements.ChildModelRemoved += elementRemovedHandler;
			var elementMovedHandler = new ContainerModelHandler<SchemaElementModel>((s, e) =>
			{
				var elementItem = item.Children.OfType<ElementIONodeViewModel>()
					.FirstOrDefault(n => n.Model == e.Target);
				Assert.NotNull(elementItem, string.Format("MoveTo: {0}: ViewModel for moved SchemaElementModel", e.Target.Name));
				
				// Moves use the same attribute-count offset as insertions, so the node order keeps
				// matching the model order.
				item.MoveTo(e.Index + model.Attributes.ChildCount, elementItem);
			});
			model.Elements.ChildModelMoved += elementMovedHandler;

			item.Disposed += (s, e) =>
			{
				schema.RelationsChanged -= relationChangedHandler;

				model.Attributes.ChildModelAdded -= attributeAddedHandler;
				model.Attributes.ChildModelRemoved -= attributeRemovedHandler;
				
				model.Elements.ChildModelAdded -= elementAddedHandler;
				model.Elements.ChildModelRemoved -= elementRemovedHandler;
				model.Elements.ChildModelMoved -= elementMovedHandler;
			};

			foreach (var attributeModel in model.Attributes)
			{
				this.CreateAttributeIONode(tree, schema, item, attributeModel);
			}

			foreach (var elementModel in model.Elements)
			{
				this.CreateElementIONode(tree, schema, item, elementModel);
			}

			return item;
		}

		/// <summary>
		/// Attribute nodes have no children. Only their menu items follow relation changes, and
		/// that handler is removed when the node is disposed.
		/// </summary>
		protected AttributeIONodeViewModel CreateAttributeIONode(MappingTreeViewModel tree, SchemaBaseModel schema, ElementIONodeViewModel parent, SchemaAttributeModel model, int index = -1, bool sort = false)
		{
			var attrItem = AttributeIONodeViewModel.CreateAttributeNode(parent, model, index, sort);
			MappingSchemaMenuUtil.SetupAttributeIONodeCommandItems(attrItem, schema, model, parent, tree.EditCommands);

			var relationChangedHandler = new EventHandler((s, e) =>
			{
				MappingSchemaMenuUtil.SetupAttributeIONodeCommandItems(attrItem, schema, model, parent, tree.EditCommands);
			});
			schema.RelationsChanged += relationChangedHandler;

			attrItem.Disposed += (s, e) =>
			{
				schema.RelationsChanged -= relationChangedHandler;
			};

			return attrItem;
		}

		#endregion Event handlers

		#region Input Schema Handlers

		private void OnInputSchemaUpdated(object sender, EventArgs e)
		{
			this.InputSchemaUpdated((InputSchemaModel)sender);
		}

		private void OnInputSchemaAdded(object sender, SchemaUpdatedEventArgs e)
		{
			// A newly added schema gets its node built and bound at once. The node comes back null
			// when the schema has neither a root element nor an input component.
			var inputNode = this.CreateInputSchemaNode((InputSchemaModel)e.Schema);
			this.BindMappingTreeItem(inputNode);
        }

		private void OnInputSchemaRemoved(object sender, SchemaUpdatedEventArgs e)
		{
			// Finds the node by comparing its Schema with the event's schema, and unbinds it
			// before RemoveInputSchema disposes it.
			var inputNode = this.InputDataRoot.Children.OfType<InputSchemaNodeViewModel>()
				.FirstOrDefault(node => node.Schema == e.Schema);

			this.UnbindMappingTreeItem(inputNode);
			this.RemoveInputSchema((InputSchemaModel)e.Schema);
		}

		/// <summary>
		/// If no schema nodes exist yet, this builds the whole input data group through
		/// InitInputSchema and binds its root. Otherwise it takes the first node whose schema has
		/// the same input component and key name (not the same reference), unbinds and clears its
		/// children, and rebuilds and binds the subtree from the current root element. A null root
		/// element leaves that node empty.
		/// </summary>
		protected virtual void InputSchemaUpdated(InputSchemaModel schema)
		{
			if (this.inputDataRoot.Children.Count == 0)
			{
				this.InitInputSchema();
				this.BindMappingTreeItem(this.inputDataRoot);
			}
			else
			{
				this.loadInputSchemaCommand.IsEnabled = schema.CanEditSchema;
				
				foreach(InputSchemaNodeViewModel inputNode in this.inputDataRoot)
				{
					if (!(inputNode.InputSchema.InputComponent == schema.InputComponent &&
						inputNode.InputSchema.KeyName == schema.KeyName))
						continue;

					foreach (var item in inputNode)
					{
						this.UnbindMappingTreeItem(item);
					}
					inputNode.Clear();
					inputNode.IsExpanded = true;

					if (schema.RootElement == null)
						break;

					var elementItem = this.CreateElementIONode(this.InputTree, schema, inputNode, schema.RootElement);
					this.BindMappingTreeItem(elementItem);
					break;
				}
			}
		}

		private void OnInputSchemaMoved(object sender, SchemaUpdatedEventArgs e)
		{
			this.ReorderInputSchema((InputSchemaModel)e.Schema, e.Index);
		}

		/// <summary>
		/// Moves the node for the schema to the index reported by the document. Nothing happens
		/// when no node shows that schema.
		/// </summary>
		private void ReorderInputSchema(InputSchemaModel schema, int index)
		{
			InputSchemaNodeViewModel inputNode = (InputSchemaNodeViewModel)this.inputDataRoot.Children
				.FirstOrDefault(item => ((InputSchemaNodeViewModel)item).InputSchema == schema);

			if (inputNode != null)
			{
				this.inputDataRoot.MoveTo(index, inputNode);
			}
		}

		#endregion Input Schema Handlers

		#region Output Handlers

		private void OnOutputRootElementSchemaUpdated(object sender, SchemaRootElementEventArgs args)
		{
			// Root-element changes on the output schema rebuild the output panel through
			// OutputSchemaUpdated.
			OutputSchemaUpdated((OutputSchemaModel)sender);
		}

		/// <summary>
		/// 出力データ表示パネルの更新
		/// </summary>
        protected virtual void OutputSchemaUpdated(OutputSchemaModel schema)
		{
			// With no schema nodes yet, InitOutputSchema may still add nothing if the schema has
			// no relations and no root element; the root is bound either way.
			if (this.outputSchemaRoot.Children.Count == 0)
			{
				// has no element(first)
				this.InitOutputSchema();
				this.BindMappingTreeItem(this.outputSchemaRoot);
			}
			else
			{
				this.loadOutputSchemaCommand.IsEnabled = schema.CanEditSchema;
                
                // Only the first output schema node is rebuilt, because every path through the
                // loop body ends in break. UpdateSchema runs on the cleared node before the new
                // subtree is created.
                foreach (OutputSchemaNodeViewModel outputNode in this.outputSchemaRoot)
                {
	                foreach (var item in outputNode)
	                {
		                this.UnbindMappingTreeItem(item);
	                }

                    outputNode.Clear();
                    outputNode.IsExpanded = true;
                    outputNode.UpdateSchema();

                    if (schema.RootElement == null)
                        break;

                    var elementItem = this.CreateElementIONode(this.OutputTree, schema, outputNode, schema.RootElement);
                    this.BindMappingTreeItem(elementItem);
                    break;
                }
            }
        }

        private void OnOutputRelationsChanged(object sender, EventArgs e)
        {
	        // Relation changes matter here only while no output node exists, since they can let
	        // InitOutputSchema add the first one. Unlike OutputSchemaUpdated, the root is not
	        // bound afterwards.
	        if (this.outputSchemaRoot.Children.Count == 0)
	        {
		        InitOutputSchema();
	        }
        }

        #endregion Output Handlers

		#region Component variable

		private MappingTreeNodeViewModel CreateComponentVariablesNode(ComponentModel component)
		{
			// Components without mapping variables get no node and no constraints subscription,
			// and the method returns null. Otherwise the node's label is the component name, which
			// the update and removal code later use to find it.
			var props = this.MappingModel.GetComponentVariables(component.ID);
			if (props == null)
				return null;

			var componentNode = this.componentVariablesRoot.CreateChildNode(component.Name);
			componentNode.ImageUri = component.IconUri.OriginalString;

			foreach (var prop in props)
			{
				MappingPropertyNodeViewModel.CreatePropertyNode(componentNode, prop);
			}

			component.OutputValueConstraintsUpdated += this.OnComponentOutputValueConstraintsUpdated;

			return componentNode;
		}

		private MappingTreeNodeViewModel RemoveComponentVariablesNode(ComponentModel component)
		{
			// Lookup is by component name. The constraints handler is detached only when a
			// matching node was found.
			var componentNode = this.componentVariablesRoot.Children.FirstOrDefault(item => item.Label == component.Name);
			if (componentNode == null)
				return null;

			this.componentVariablesRoot.DisposeChild(componentNode);
			component.OutputValueConstraintsUpdated -= this.OnComponentOutputValueConstraintsUpdated;

			return componentNode;
		}
		#endregion

		#region Template Method

		/// <summary>
		/// Overridable step that adds the output schema node. Unlike input nodes, the node reuses
		/// the editor-wide loadOutputSchemaCommand. It turns off the add-temporary command, ties
		/// load availability to CanEditSchema (re-checked on relation changes), and builds the
		/// element subtree without binding it; callers bind it when needed.
		/// </summary>
		protected virtual SchemaNodeViewModel AddOutputSchema(OutputSchemaModel outputSchema)
		{
			var outputNode = OutputSchemaNodeViewModel.CreateOutputSchemaNode(this.outputSchemaRoot, outputSchema,
				this.variableProcessingComponentModel);

			outputNode.LoadSchemaCommand = this.loadOutputSchemaCommand;
            outputNode.AddRootElementCommand = new SimpleCommand()
            {
	            ExecuteAction = (param) => { outputSchema.CreateRootElement(); }
            };

            this.addTemporaryOutputSchemaCommand.IsEnabled = false;
			this.loadOutputSchemaCommand.IsEnabled = outputSchema.CanEditSchema;
            outputSchema.RelationsChanged += (s, e) =>
            {
	            this.loadOutputSchemaCommand.IsEnabled = outputSchema.CanEditSchema;
            };

			if (outputSchema.RootElement != null)
			{
				this.CreateElementIONode(this.OutputTree, outputSchema, outputNode, outputSchema.RootElement);
			}

			this.loadOutputSchemaCommand.IsEnabled = outputSchema.CanEditSchema;
			this.outputSchemaRoot.IsExpanded = true;

			return outputNode;
		}

		#endregion
	}
}
