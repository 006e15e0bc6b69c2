/*
 * Holds the mapping settings of one VariableProcessingComponentModel. The constructor picks a
 * Document, Variable or Merge mapping document by MappingType, adds it as a child, and registers
 * the script's component outputs and variables with it as mapping IO. Input and output data-flow
 * relations live in two child containers, and each change is mirrored into the document's input
 * and output schemas; single-input documents go through the Input property, while AddInput and
 * RemoveInput branch on SupportsMultipleInput. Handlers on the script's component and variable
 * containers keep that registration current and drop relations to removed components. Deserialize
 * reads an XML properties stream of keyed entry elements into this state, Serialize writes the
 * same shape back, and SynchronizeSchema post-processes the loaded schemas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;

using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Resources.Mapper;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
	/**
	 * @brief
	 * VPPComponentModel의 mapping 속성 정보를 가지고 있는 Model Class
	 */
	public class MappingModel : ContainerModel
	{
		#region static members

		/// <summary>
		/// TypeString maps each MappingType to one of these three strings, and Serialize writes
		/// that string under the TYPE key.
		/// </summary>
		public const string TypeDataMapper = "dataMapper";
		public const string TypeVariableMapper = "variableMapper";
		public const string TypeMergeMapper = "mergeMapper";

		#endregion

		/** MappingModel events */
		public event EventHandler<DataFlowUpdatedEventArgs> InputComponentUpdated = delegate { };
		/// <summary>
		/// Only RemoveOutput raises this event, passing the removed relation and null; AddOutput
		/// raises nothing. Like the input event, it starts as an empty delegate, so it can be
		/// invoked without a null check.
		/// </summary>
		public event EventHandler<DataFlowUpdatedEventArgs> OutputComponentUpdated = delegate { };
		/// <summary>
		/// OnSupportsPspChanged relays this from the mapping document's own SupportsPspChanged
		/// event, with this model as the sender.
		/// </summary>
		public event EventHandler SupportsPspChanged = delegate { };

		#region @Property

		/** MapperContext. Mapper와 관련된 여러 정보를 가지고 있음 */
		private readonly MapperContext mapperContext;
		/// <summary>
		/// Created once in the constructor from the DesignerContext and never replaced.
		/// </summary>
		public MapperContext MapperContext { get { return this.mapperContext; } }

		/** Mapping Document Object. Document에 따라 각각 다른 맵핑 action */
		private MappingDocumentModel mappingDocument;
		/// <summary>
		/// Assigned once by InitMappingDocumentModel during construction. The document's own flags
		/// decide SupportsInput, SupportsMultipleInput, SupportsOutput and SupportsPsp.
		/// </summary>
		public MappingDocumentModel MappingDocument { get { return this.mappingDocument; } }

		/** VariableProcessingComponentModel Ref. */
		private readonly VariableProcessingComponentModel vpComponent;
		/// <summary>
		/// Deserialize matches DataFlow relations against this component as their ToModel when it
		/// resolves the INPUT_ADAPTER entry.
		/// </summary>
		public VariableProcessingComponentModel VariableProcessingComponent { get { return this.vpComponent; } }

		/** Script Ref. */
		private readonly ScriptContent script;
		/// <summary>
		/// Supplies components, variables and relations. Its IsLoading and IsCopying flags decide
		/// whether AddInput only stores a relation, and whether a Variable document initializes its
		/// input components at construction.
		/// </summary>
		public ScriptContent Script { get { return this.script; } }

		/** Mapping Type */
		private readonly MappingType type;
		public MappingType Type { get { return this.type; } }

		/// <summary>
		/// Any MappingType outside the three handled cases throws InvalidOperationException, so
		/// Serialize fails for such a type.
		/// </summary>
		public string TypeString
		{
			get
			{
				switch (this.type)
				{
					case MappingType.Document:
						return TypeDataMapper;
					case MappingType.Variable:
						return TypeVariableMapper;
					case MappingType.Merge:
						return TypeMergeMapper;
					default:
						throw new InvalidOperationException();
				}
			}
		}

		/**
		 * DataMapper/VariableMapper inputs (single input) 
		 * MergeMapper inputs (multiple inputs) 
		 */
		#region @Input

		private readonly ContainerModel<RelationModel> inputs = new ContainerModel<RelationModel>();

		/// <summary>
		/// Single-input view of the inputs container. Both accessors assert that the document does
		/// not support multiple inputs, and the getter returns the first relation, or null when the
		/// container is empty.
		/// </summary>
		public RelationModel Input
		{
			get
			{
				Assert.IsFalse(this.SupportsMultipleInput, "SupportsMultipleInput");
				if (this.inputs.ChildCount > 0)
				{
					return this.inputs[0];
				}
				return null;
			}
			set
			{
				Assert.IsFalse(this.SupportsMultipleInput, "SupportsMultipleInput");
				// Assigning the relation that is already set does nothing and raises no event.
				// Otherwise the old input is cleared from both the container and the schema, and
				// the new relation is added and bound. InputComponentUpdated then reports the old
				// and new relation; assigning null only clears.
				RelationModel oldInput = null;
				if (this.inputs.ChildCount > 0)
				{
					oldInput = this.inputs[0];
				}

				if (oldInput != value)
				{
					if (oldInput != null)
					{
						this.ClearInputs();
					}

					if (value != null)
					{
						this.inputs.Add(value);
						// Binds the single input schema to the relation's source component and
						// output name.
						this.MappingDocument.InputSchema.SetSchemaComponent(value.FromModel, value.FromName);
					}

					this.InputComponentUpdated(this, new DataFlowUpdatedEventArgs(oldInput, value));
				}
			}
		}

		/// <summary>
		/// AddInput, ReorderInput and Deserialize keep the relation order here parallel to the
		/// document's input schemata. Serialize writes Merge input names in this order.
		/// </summary>
		public ContainerModel<RelationModel> Inputs { get { return this.inputs; } }

		/** Input Schema */
		public string InputSchema { set { this.mappingDocument.InputSchema.SetSchema(value); } }

		#endregion

		/** DataMapper has a single output */
		#region @Output

		private readonly ContainerModel<RelationModel> outputs = new ContainerModel<RelationModel>();

		/// <summary>
		/// Changed through AddOutput, RemoveOutput and ClearOutputs, each of which applies the same
		/// change to the output schema's relation list.
		/// </summary>
		public ContainerModel<RelationModel> Outputs { get { return this.outputs; } }

		/** Output Schema */
		public string OutputSchema { set { this.mappingDocument.OutputSchema.SetSchema(value); } }

		#endregion

		/** Component IO Variable Container */
		private readonly Dictionary<string, List<MappingPropertyModel>> componentVariables =
			new Dictionary<string, List<MappingPropertyModel>>();

		/** Input/Output Script Variable Container */
		private readonly ContainerModel<MappingVariableModel> inputScriptVariables = new ContainerModel<MappingVariableModel>();
		/// <summary>
		/// AddScriptVariable fills this with the input-side model of each script variable that has
		/// a value type. OutputScriptVariables receives the matching output-side model.
		/// </summary>
		public ContainerModel<MappingVariableModel> InputScriptVariables { get { return this.inputScriptVariables; } }

		private readonly ContainerModel<MappingVariableModel> outputScriptVariables = new ContainerModel<MappingVariableModel>();
		public ContainerModel<MappingVariableModel> OutputScriptVariables { get { return this.outputScriptVariables; } }

		#region PROPERTIES

		/// <summary>
		/// All four flags read false while no mapping document is set; once one is set, the
		/// document's own flags decide.
		/// </summary>
		public bool SupportsMultipleInput { get { return this.mappingDocument != null && this.mappingDocument.SupportMultipleInput; } }
		public bool SupportsInput { get { return this.mappingDocument != null && this.mappingDocument.SupportInput; } }
		public bool SupportsOutput { get { return this.mappingDocument != null && this.mappingDocument.SupportOutput; } }
		public bool SupportsPsp { get { return this.mappingDocument != null && this.mappingDocument.SupportsPsp; } }

		/// <summary>
		/// Unlike the flags above, this reads the document without a null check.
		/// </summary>
		public int CountOfLinks { get { return this.mappingDocument.Links.ChildCount; } }

		#endregion
		#endregion

		/** Constructor */
		public MappingModel(DesignerContext designerContext, MappingType type, ScriptContent script, VariableProcessingComponentModel vpComponent)
			: this(designerContext, type, script, vpComponent, null)
		{

		}

		/// <summary>
		/// Every reference argument is asserted non-null. The shorter overload forwards a null id
		/// to the base constructor.
		/// </summary>
		public MappingModel(DesignerContext designerContext, MappingType type, ScriptContent script, VariableProcessingComponentModel vpComponent, string id)
			: base(id)
		{
			Assert.NotNull(designerContext, "designerContext");
			this.mapperContext = new MapperContext(designerContext);

			this.type = type;

			Assert.NotNull(script, "script");
			this.script = script;

			Assert.NotNull(vpComponent, "vpComponent");
			this.vpComponent = vpComponent;

			// Must run after script and vpComponent are assigned, because it reads
			// Script.IsLoading, iterates the script's components and variables, and subscribes to
			// their containers.
			this.InitMappingDocumentModel(type);
		}


		#region @M overrides/implements
		/// <summary>
		/// Adds the four IO containers as children of this model. The mapping document is added
		/// separately by InitMappingDocumentModel.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			base.Add(this.inputs);
			base.Add(this.outputs);

			base.Add(this.inputScriptVariables);
			base.Add(this.outputScriptVariables);
		}

		#endregion
		#region @M IO management methods

		/** Dataflow management methods */
		/* Input Component 추가 */
		public void AddInput(RelationModel input)
		{
			Assert.NotNull(input, "input");

			// While the script is loading or being copied, the relation is only stored, with no
			// schema binding and no event. Deserialize later binds schemas from the stream's input
			// entries.
			if (this.Script.IsLoading || this.Script.IsCopying)
			{
				this.inputs.Add(input);
				return;
			}

			// Documents without input support silently ignore the relation.
			if (!this.SupportsInput)
			{
				return;
			}

			// Single-input documents replace any existing input through the Input setter, which
			// raises InputComponentUpdated. The multi-input branch appends the relation and a new
			// input schema and raises no event.
			if (!this.SupportsMultipleInput)
			{
				this.Input = input;
			}
			else
			{
				this.inputs.Add(input);
				this.MappingDocument.AddInputSchema(input.FromModel, input.FromName);
			}
		}

		/// <summary>
		/// Unbinds the component of every input schema, or of the single schema, before emptying
		/// the relation container. No InputComponentUpdated is raised here.
		/// </summary>
		public void ClearInputs()
		{
			if (this.SupportsMultipleInput)
			{
				// Each schema's component is unbound; this loop does not remove the schemata
				// themselves.
				using (IEnumerator<InputSchemaModel> em = ((IEnumerable<InputSchemaModel>)this.MappingDocument.InputSchemata).GetEnumerator())
				{
					while (em.MoveNext())
					{
						InputSchemaModel input = em.Current;
						input.RemoveSchemaComponent();
					}
				}
			}
			else
			{
				this.MappingDocument.InputSchema.RemoveSchemaComponent();
			}

			this.inputs.Clear();
		}

		/// <summary>
		/// Moves the relation and then the schema at the same indices, so both lists stay aligned.
		/// Example: with inputs A, B, C, ReorderInput(0, 2) moves A's relation and A's schema to
		/// index 2.
		/// </summary>
		public void ReorderInput(int srcIndex, int dstIndex)
		{
			this.inputs.MoveTo(dstIndex, this.inputs[srcIndex]);
			this.MappingDocument.ReorderInputSchema(srcIndex, dstIndex);
		}

		public void RemoveInput(RelationModel input)
		{
			Assert.NotNull(input, "input");

			// On single-input documents the argument is only null-checked: whatever input is
			// current gets cleared, and the setter raises the event with that old relation.
			// Multi-input documents remove the relation and the schema keyed by its source ID and
			// FromName, then raise the event.
			if (!this.SupportsMultipleInput)
			{
				this.Input = null;
			}
			else
			{
				this.inputs.Remove(input);
				this.mappingDocument.RemoveInputSchema(input.FromID, input.FromName);

				this.InputComponentUpdated(this, new DataFlowUpdatedEventArgs(input, null));
			}
		}

		// Output 추가
		public void AddOutput(RelationModel output)
		{
			Assert.NotNull(output, "output");

			// Documents without output support ignore the relation, so it is added neither to the
			// container nor to the schema.
			if (!this.SupportsOutput)
			{
				return;
			}

			this.outputs.Add(output);
			// The output schema keeps its own relation list. OnComponentRemoved scans it to find
			// outputs that target a removed component.
			this.MappingDocument.OutputSchema.AddOutputRelation(output);
		}

		/// <summary>
		/// Clears the schema's relations before the container. No OutputComponentUpdated is raised.
		/// </summary>
		public void ClearOutputs()
		{
			if (!this.SupportsOutput)
			{
				return;
			}
			this.MappingDocument.OutputSchema.ClearOutputRelations();
			this.outputs.Clear();
		}

		public void RemoveOutput(RelationModel output)
		{
			Assert.NotNull(output, "output");

			if (!this.SupportsOutput)
			{
				return;
			}

			this.outputs.Remove(output);
			this.MappingDocument.OutputSchema.RemoveOutputRelation(output);
			this.OutputComponentUpdated(this, new DataFlowUpdatedEventArgs(output, null));
		}


		/// <summary>
		/// Clears inputs and outputs first, so schema components are unbound before the document's
		/// own OnRemoved runs.
		/// </summary>
		public void OnRemoved()
		{
			this.ClearInputs();
			this.ClearOutputs();

			this.MappingDocument.OnRemoved();
		}

		#endregion
		#region @M loader methods

		/// <summary>
		/// Each MappingType gets its own document class and version string. The version later
		/// decides whether Serialize writes MAPPING_DOCUMENT_2 or MAPPING_DOCUMENT, and any other
		/// type throws here.
		/// </summary>
		private void InitMappingDocumentModel(MappingType type)
		{
			switch (type)
			{
				// VariableProcessingComponent의 기본 Mapping Type
				case MappingType.Document:
					this.mappingDocument = new DocumentMappingDocumentModel(this);
					this.mappingDocument.Version = "2.3";
					break;
				case MappingType.Variable:
					this.mappingDocument = new VariableMappingDocumentModel(this);
					// Variable documents initialize their input components now only when the
					// script is not loading. In the loading case, Deserialize does this at its
					// start.
					if (!this.Script.IsLoading)
					{
						((VariableMappingDocumentModel)this.mappingDocument).InitializeInputComponents();
					}
					this.mappingDocument.Version = "2.3";
					break;
				case MappingType.Merge:
					this.mappingDocument = new MergeMappingDocumentModel(this);
					this.mappingDocument.Version = "2.0.2.3";
					break;
				default: throw new InvalidOperationException();
			}
			/* Mappingdocument Init Code */
			this.Add(this.MappingDocument);

			/* Mappingmodle의 ComponentVari를 Mapper Mapping Document의 ComponentVariable에 연동시키는 작업 수행 */
			this.InitComponentVariables();
			/* Mappingmodle의 Script Variable을 Mapping Document의 Script Variable에 연동시키는 작업 수행 */
			this.InitScriptVariables();

			// Runs only after the component and script variables have been registered into the
			// document. OnComponentRemoved is a second ChildModelRemoved handler, next to the one
			// InitComponentVariables adds: a removed component has its variables unregistered
			// there and its relations dropped here.
			this.Script.Components.ChildModelRemoved += this.OnComponentRemoved;
			this.MappingDocument.SupportsPspChanged += this.OnSupportsPspChanged;
			// Clears the modified flag, so the setup above does not leave a freshly built mapping
			// marked as modified.
			this.IsModified = false;
		}
		#endregion
		#region @D events

		/// <summary>
		/// Re-raises the document's event from this model, so listeners need not subscribe to the
		/// document.
		/// </summary>
		private void OnSupportsPspChanged(object sender, EventArgs eventArgs)
		{
			this.SupportsPspChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// When a script component is removed, drops each input relation sourced from it and each
		/// output relation targeting it. It goes through RemoveInput and RemoveOutput so that
		/// schemas and events are updated the same way as for explicit removals.
		/// </summary>
		private void OnComponentRemoved(object sender, ContainerModelEventArgs<ComponentModel> e)
		{
			// Clear Inputs
			if (this.SupportsMultipleInput)
			{
				foreach (InputSchemaModel schemaModel in this.mappingDocument.InputSchemata)
				{
					// Schemas are matched to the removed component by reference, and the relation
					// is then found by the component's ID.
					if (schemaModel.InputComponent == e.Target)
					{
						RelationModel relToRem = this.inputs.Children.FirstOrDefault(rel => rel.FromID == e.Target.ID);
						if (relToRem != null)
						{
							this.RemoveInput(relToRem);
						}
					}
				}
			}
			else
			{
				// On single-input documents, all inputs are cleared when the one input schema is
				// bound to the removed component. ClearInputs raises no InputComponentUpdated on
				// this path.
				if (this.mappingDocument.InputSchema != null && this.mappingDocument.InputSchema.InputComponent == e.Target)
				{
					this.ClearInputs();
				}
			}

			// Clear Outputs
			if (this.SupportsOutput && this.mappingDocument.OutputSchema != null)
			{
				// Outputs are matched by the relation's target ID.
				foreach (RelationModel @out in this.mappingDocument.OutputSchema.OutputRelations)
				{
					if (@out.ToID == e.Target.ID)
					{
						this.RemoveOutput(@out);
					}
				}
			}
		}
		#endregion
		#region @D Component Variable init regis/unregis

		/// <summary>
		/// Returns a new array holding the properties recorded for the component. It returns null,
		/// not an empty array, when no entry exists, and a component whose constraints all have
		/// IoType.None never gets an entry.
		/// </summary>
		public MappingPropertyModel[] GetComponentVariables(string componentId)
		{
			if (this.componentVariables.ContainsKey(componentId))
			{
				return this.componentVariables[componentId].ToArray();
			}
			return null;
		}

		/// <summary>
		/// Resolves the first component with this name and looks up its ID. Returns null when no
		/// component has the name.
		/// </summary>
		public MappingPropertyModel[] GetComponentVariablesByName(string componentName)
		{
			ComponentModel component = this.Script.Components.Children.FirstOrDefault((ComponentModel comp) => comp.Name == componentName);
			if (component == null)
			{
				return null;
			}
			return this.GetComponentVariables(component.ID);
		}

		/// <summary>
		/// Rebuilds the table from the current components and keeps it current. Each component's
		/// OutputValueConstraintsUpdated re-runs AddComponentVariables, components added later get
		/// the same subscription, and removed components are unregistered.
		/// </summary>
		private void InitComponentVariables()
		{
			this.componentVariables.Clear();

			/* Initialize MappingPropertyModel */
			foreach (ComponentModel component in this.Script.Components)
			{
				this.AddComponentVariables(component);

				// The handler captures this local, so each subscription refreshes its own
				// component.
				ComponentModel fixedComponent = component;
				component.OutputValueConstraintsUpdated += (sender, args) =>
				{
					this.AddComponentVariables(fixedComponent);
				};
			}

			/* Check ScriptModel.Component ChildModelAdded Event */
			this.Script.Components.ChildModelAdded += (ContainerModelHandler<ComponentModel>)((sender, args) =>
			{
				ComponentModel component = args.Target;
				this.AddComponentVariables(component);

				component.OutputValueConstraintsUpdated += (s, e) =>
				{
					this.AddComponentVariables(component);
				};
			});

			/* Check ScriptModel.Component ChildModelRemoved Event */
			this.Script.Components.ChildModelRemoved += (ContainerModelHandler<ComponentModel>)((sender, args) =>
			{
				this.RemoveComponentVariables(args.Target);
			});
		}

		/* Check Script Model Component & OutputConstraints */
		private void AddComponentVariables(ComponentModel component)
		{
			// Brings the document's properties for one component in line with its output
			// constraints. Properties with no matching constraint key are unregistered, existing
			// ones get their type updated, and missing ones are registered. Example: constraints
			// {a: string, b: None} with one existing property c unregister c, register a, and skip
			// b.
			List<MappingPropertyModel> vars = new List<MappingPropertyModel>();

			MappingPropertyModel[] currentProperties = this.mappingDocument.GetProperties(component.Name);

			/* Remove vanished mapping properties */
			foreach (MappingPropertyModel property in currentProperties)
			{
				if (!component.OutputValueConstraints.Any(cons => cons.Key == property.PropertyName)) // name과 outputValueConstraints의 key가 일치하지 않으면 삭제
				{
					this.mappingDocument.UnregisterMappingIO(property);
				}
			}

			foreach (IOValueConstraint outputConstraint in component.OutputValueConstraints)
			{
				// A constraint of IoType.None produces no entry. An existing property with that
				// key is still kept registered, because the removal loop above matches on key
				// alone, but it is left out of the table.
				if (outputConstraint.IOType != IoType.None)
				{
					MappingPropertyModel property = currentProperties.FirstOrDefault(prop => prop.PropertyName == outputConstraint.Key);
					if (property != null)
					{
						string varType = MappingIOModel.IOTypeToVariableType(outputConstraint.IOType);
						if (property.Type != varType)
						{
							property.Type = varType;
						}
					}
					else
					{
						// New properties are input-side, identified by the component name and the
						// constraint key.
						property = new MappingPropertyModel(MappingIOModel.InputOutput.Input)
						{
							ComponentName = component.Name,
							PropertyName = outputConstraint.Key,
							Type = MappingIOModel.IOTypeToVariableType(outputConstraint.IOType)
						};

						this.mappingDocument.RegisterMappingIO(property);
					}
					vars.Add(property);
				}
			}

			// The table entry is replaced only when at least one property resulted. An empty
			// result leaves any earlier entry in place.
			if (vars.Count > 0)
			{
				if (this.componentVariables.ContainsKey(component.ID))
				{
					this.componentVariables.Remove(component.ID);
				}
				this.componentVariables.Add(component.ID, vars);
			}

		}

		/// <summary>
		/// Unregisters every property recorded for the component and drops its entry. IDs with no
		/// entry are ignored.
		/// </summary>
		private void RemoveComponentVariables(ComponentModel component)
		{
			if (this.componentVariables.ContainsKey(component.ID))
			{
				foreach (MappingPropertyModel variable in this.componentVariables[component.ID])
				{
					this.mappingDocument.UnregisterMappingIO(variable);
				}
				this.componentVariables.Remove(component.ID);
			}
		}

		#endregion
		#region @D Script Variable init regis/unregis

		/// <summary>
		/// Registers every current script variable, then subscribes to later additions and removals
		/// so both variable containers follow the script.
		/// </summary>
		private void InitScriptVariables()
		{
			foreach (VariableModel @var in script.Variables)
			{
				this.AddScriptVariable(@var);
			}

			script.Variables.ChildModelAdded += (sender, args) =>
			{
				this.AddScriptVariable(args.Target);
			};

			this.script.Variables.ChildModelRemoved += (sender, args) =>
			{
				this.RemoveScriptVariable(args.Target);
			};
		}

		/// <summary>
		/// A variable with a value type yields two models, one input-side and one output-side; each
		/// is added to its container and registered with the document. Variables of IoType.None are
		/// skipped.
		/// </summary>
		private void AddScriptVariable(VariableModel variable)
		{
			if (variable.ValueType == IoType.None)
			{
				return;
			}

			MappingVariableModel iVar = new MappingVariableModel(MappingIOModel.InputOutput.Input, variable);
			MappingVariableModel oVar = new MappingVariableModel(MappingIOModel.InputOutput.Output, variable);

			this.inputScriptVariables.Add(iVar);
			this.outputScriptVariables.Add(oVar);

			this.mappingDocument.RegisterMappingIO(iVar);
			this.mappingDocument.RegisterMappingIO(oVar);
		}

		private void RemoveScriptVariable(VariableModel variable)
		{
			// Lookups go by name, so on each side only the first model with the variable's name is
			// removed.
			MappingVariableModel iVar = this.inputScriptVariables.Children.Find(model => model.Name == variable.Name);
			if (iVar != null)
			{
				this.inputScriptVariables.Remove(iVar);
				this.mappingDocument.UnregisterMappingIO(iVar);
			}

			MappingVariableModel oVar = this.outputScriptVariables.Children.Find(model => model.Name == variable.Name);
			if (oVar != null)
			{
				this.outputScriptVariables.Remove(oVar);
				this.mappingDocument.UnregisterMappingIO(oVar);
			}
		}

		/// <summary>
		/// Returns null when no input-side variable has the name.
		/// </summary>
		public MappingVariableModel GetInputScriptVariable(string name)
		{
			return this.inputScriptVariables.Children.Find(var => var.Name == name);
		}

		#endregion

		/// <summary>
		/// Copies the schema element and binds the copy and the source to each other with
		/// BindMutual before returning the copy.
		/// </summary>
		public SchemaElementModel CopySchema(SchemaElementModel schema)
		{
			SchemaElementModel copy = (SchemaElementModel)schema.Copy();
			copy.BindMutual(schema);
			return copy;
		}

		#region @M Load/Save Behaviors
		/**
		 * @summary
		 * mms을 읽어서 MappingModel 객체의 속성들을 설정
		 * @param text mms파일 내용을 읽은 String 객체
		 */
		public void Deserialize(string text)
		{
            // The flag stays set for the whole load and is reset in finally, even if XML parsing
            // or int.Parse throws.
            this.mappingDocument.IsDeserializing = true;

            try
            {
                // Variable documents initialize their input components here, since the constructor
                // skips that while the script is loading.
                if (this.mappingDocument.MappingType == MappingType.Variable)
                {
                    ((VariableMappingDocumentModel)this.mappingDocument).InitializeInputComponents();
                }

                // The Merge input names and the inner mapping document text are collected during
                // the loop and applied after it, so the order of those entries in the stream does
                // not matter.
                string[] inputAdapterDocumentPropertyNames = null;
                string[] inputAdapterNames = null;
                string mappingDocument = null;

                using (System.IO.TextReader sr = new System.IO.StringReader(text))
                {
                    XDocument doc = XDocument.Load(sr);
                    // Reads entry children of the root element. Entries without a key attribute,
                    // and keys not listed below, are ignored.
                    foreach (XElement ele in doc.Root.Elements("entry"))
                    {
                        XAttribute key = ele.Attribute("key");
                        if (key != null)
                        {
                            string k = key.Value;
                            string v = ele.Value;

                            switch (k)
                            {
                                case "INPUT_ADAPTER":
                                    // To preserve backward compatibility for old mapper streams.
                                    if (!String.IsNullOrEmpty(v) && v != MapperStrings.SeriallizerTemporarySchema)
                                    {
                                        // The value is tried as a component name first: the first
                                        // DataFlow relation from that component into this
                                        // VariableProcessingComponent binds the input schema. An
                                        // empty value, or the temporary-schema marker that
                                        // Serialize writes when there is no input, leaves the
                                        // schema unbound.
                                        ComponentModel component = this.Script.LookupComponentByName(v);
                                        if (component != null)
                                        {
                                            RelationModel rel = this.Script.Relations.Children.FirstOrDefault(rel2 => rel2.RelationType == RelationType.DataFlow && rel2.FromModel == component && rel2.ToModel == this.VariableProcessingComponent);
                                            if (rel != null)
                                            {
                                                this.MappingDocument.InputSchema.SetSchemaComponent(rel.FromModel, rel.FromName);
                                            }
                                        }
                                        else
                                        {
                                            // If no component has that name but a script variable
                                            // does, the first DataFlow relation from a
                                            // ScriptOriginComponent into this component is used,
                                            // whatever its FromName.
                                            VariableModel var = this.Script.VariableByName(v);
                                            if (var != null)
                                            {
                                                RelationModel rel = this.Script.Relations.Children.FirstOrDefault(rel2 => rel2.RelationType == RelationType.DataFlow && rel2.FromModel.ComponentName == "ScriptOriginComponent" && rel2.ToModel == this.VariableProcessingComponent);
                                                if (rel != null)
                                                {
                                                    this.MappingDocument.InputSchema.SetSchemaComponent(rel.FromModel, rel.FromName);
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case "INPUT_ADAPTER_NAMES":
                                    // To preserve backward compatibility for old mapper streams.
                                    if (!String.IsNullOrEmpty(v))
                                    {
                                        // Split on commas; for example "Src,var1" gives [Src,
                                        // var1], which is paired by index with the property names
                                        // entry.
                                        inputAdapterNames = v.Split(',');
                                    }
                                    break;
                                // Unlike the names entry, this value is split even when empty, so
                                // "" gives one empty element; an empty element makes the Merge
                                // rebuild below match a ScriptOriginComponent relation.
                                case "INPUT_ADAPTER_DOCUMENT_PROPERTY_NAMES":
                                    // To preserve backward compatibility for old mapper streams.
                                    inputAdapterDocumentPropertyNames = v.Split(',');
                                    break;
                                // Both keys carry the inner document text. The last non-empty one
                                // is kept and later passed to MappingDocumentDeserializer.
                                case "MAPPING_DOCUMENT_2":
                                case "MAPPING_DOCUMENT":
                                    if (!String.IsNullOrEmpty(v))
                                    {
                                        mappingDocument = v;
                                    }
                                    break;
                                case "GRID_SIZE":
                                    // int.Parse throws FormatException on a non-numeric value,
                                    // which ends the load; finally still resets IsDeserializing.
                                    this.MappingDocument.GridSize = int.Parse(v);
                                    break;
                            }
                        }
                    }
                }

                // To preserve backward compatibility for old mapper streams.
                if (this.Type == MappingType.Merge && inputAdapterNames != null && inputAdapterDocumentPropertyNames != null)
                {
                    // Rebuilds the Merge inputs from the stream. For each saved name, a non-empty
                    // property name matches a relation by source component name and FromName,
                    // while an empty one matches a ScriptOriginComponent relation by FromName;
                    // each match gets an input schema in stream order.
                    List<RelationModel> inputsToAdd = new List<RelationModel>();

                    // Example: names "Src,var1" with property names "out," make i=0 match the
                    // relation from component Src named out, and i=1 match the
                    // ScriptOriginComponent relation named var1.
                    for (int i = 0; i < inputAdapterNames.Length; i++)
                    {
                        RelationModel rel = (inputAdapterDocumentPropertyNames[i] != String.Empty) ?
                             (this.inputs.Children.Find(rel2 => rel2.FromModel.Name == inputAdapterNames[i] && rel2.FromName == inputAdapterDocumentPropertyNames[i])) :
                             (this.inputs.Children.Find(rel2 => rel2.FromModel.ComponentName == "ScriptOriginComponent" && rel2.FromName == inputAdapterNames[i]));

                        if (rel != null)
                        {
                            this.MappingDocument.AddInputSchema(rel.FromModel, rel.FromName);
                            inputsToAdd.Add(rel);
                        }
                    }

                    // Relations that the stream does not name are dropped. The matched ones are
                    // re-added in stream order, so they line up with the schemata just added.
                    this.inputs.Clear();
                    foreach (RelationModel rel in inputsToAdd)
                    {
                        this.inputs.Add(rel);
                    }
                }

                // The inner document is applied after the input schemas are bound. When the stream
                // has no document entry, the document keeps its constructed state.
                if (mappingDocument != null)
                {
                    MappingDocumentDeserializer.Deserialize(this.mappingDocument, mappingDocument);
                }
            }
            finally
            {
                this.mappingDocument.IsDeserializing = false;
            }
		}

		/// <summary>
		/// Post-processes the loaded schemas: every input schema for multi-input documents,
		/// otherwise the single one if present, then the output schema when outputs are supported
		/// and it exists.
		/// </summary>
		public void SynchronizeSchema()
		{
			if (this.mappingDocument.SupportMultipleInput)
			{
				foreach (InputSchemaModel schema in this.mappingDocument.InputSchemata)
				{
					schema.PostProcessLoading();
				}
			}
			else
			{
				if (this.mappingDocument.InputSchema != null)
				{
					this.mappingDocument.InputSchema.PostProcessLoading();
				}
			}

			if (this.mappingDocument.SupportOutput && this.mappingDocument.OutputSchema != null)
			{
				this.mappingDocument.OutputSchema.PostProcessLoading();
			}
		}

		/**
		 * @summary 
		 * MappingModel의 상태를 mms 형식으로 변환하여 돌려준다.
		*/
		public string Serialize()
		{
            // Builds a properties element of keyed entry children in the shape Deserialize reads:
            // TYPE, the input entries for the type, GRID_SIZE, then the mapping document.
            XElement properties = new XElement("properties");

			// Type.
            XElement type = new XElement("entry");
			type.Add(new XAttribute("key", "TYPE"), new XText(this.TypeString));
			properties.Add(type);

			// Inputs.
			if (this.Inputs.ChildCount > 0)
			{
				XElement schemaRootPath = new XElement("entry");
				XElement inputDocumentProperty = new XElement("entry");

				// Only Document and Merge write input entries; a Variable mapping with inputs
				// writes none.
				switch (this.Type)
				{
					case MappingType.Document:
						{
							// A ScriptOriginComponent source is written by its FromName with an
							// empty INPUT_ADAPTER_DOCUMENT. Any other source is written by
							// component name plus FromName.
							if (this.Input.FromModel.ComponentName == "ScriptOriginComponent")
							{
								schemaRootPath.Add(new XAttribute("key", "INPUT_ADAPTER"), new XText(this.Input.FromName));
								inputDocumentProperty.Add(new XAttribute("key", "INPUT_ADAPTER_DOCUMENT"), "");
							}
							else
							{
								schemaRootPath.Add(new XAttribute("key", "INPUT_ADAPTER"), new XText(this.Input.FromModel.Name));
								inputDocumentProperty.Add(new XAttribute("key", "INPUT_ADAPTER_DOCUMENT"), new XText(this.Input.FromName));
							}
						}
						break;

					case MappingType.Merge:
						{
							// Names and property names are joined with commas in input order. For
							// example, inputs from component Src (out) and from script origin var1
							// give "Src,var1" and "out,", which Deserialize splits back by index.
							schemaRootPath.Add(
								new XAttribute("key", "INPUT_ADAPTER_NAMES"),
								new XText(ArrayUtil.Join(this.Inputs.Children.Convert(rel => (rel.FromModel.ComponentName == "ScriptOriginComponent") ? rel.FromName : rel.FromModel.Name), ","))
							);

							inputDocumentProperty.Add(
								new XAttribute("key", "INPUT_ADAPTER_DOCUMENT_PROPERTY_NAMES"),
								new XText(ArrayUtil.Join(this.Inputs.Children.Convert(rel => (rel.FromModel.ComponentName == "ScriptOriginComponent") ? "" : rel.FromName), ","))
							);
						}
						break;
				}

				properties.Add(schemaRootPath);
				properties.Add(inputDocumentProperty);
			}

			// WORKAROUND: WVPA DataMapper accepts input schema only.
			// If we're serializing without input schema, still we need to serialize a dummy input schema.
			else if ((this.Type == MappingType.Document) && (this.MappingDocument.InputSchema.RootElement != null))
			{
				// Reached when there are no inputs but the Document input schema has a root
				// element. The temporary-schema marker written here is the value Deserialize
				// recognizes and skips when it reads INPUT_ADAPTER.
				XElement tempInputAdapter = new XElement("entry");
				XElement tempInputAdapterDocument = new XElement("entry");
				tempInputAdapter.Add(new XAttribute("key", "INPUT_ADAPTER"), new XText(MapperStrings.SeriallizerTemporarySchema));
				tempInputAdapterDocument.Add(new XAttribute("key", "INPUT_ADAPTER_DOCUMENT"), new XText(""));
				properties.Add(tempInputAdapter);
				properties.Add(tempInputAdapterDocument);
			}
			else if (this.Type == MappingType.Merge)
			{
				// A Merge mapping with no inputs still writes both keys, empty. On load the names
				// entry then stays null, so the Merge rebuild is skipped.
				XElement tempInputAdapterNames = new XElement("entry");
				XElement tempInputAdapterDocumentPropertyNames = new XElement("entry");
				tempInputAdapterNames.Add(new XAttribute("key", "INPUT_ADAPTER_NAMES"), new XText(""));
				tempInputAdapterDocumentPropertyNames.Add(new XAttribute("key", "INPUT_ADAPTER_DOCUMENT_PROPERTY_NAMES"), new XText(""));
				properties.Add(tempInputAdapterNames);
				properties.Add(tempInputAdapterDocumentPropertyNames);
			}

			XElement mapperDoc = new XElement("entry");
			if (this.mappingDocument.Version == "2.3")
			{
				mapperDoc.Add(new XAttribute("key", "MAPPING_DOCUMENT_2"), new XText(MappingDocumentSerializer.Serialize(this.mappingDocument)));
			}
			else if (this.mappingDocument.Version == "2.0.2.3")
			{
				mapperDoc.Add(new XAttribute("key", "MAPPING_DOCUMENT"), new XText(new MappingDocument2023Serializer(this.mappingDocument).Serialize()));
			}
			else
			{
				throw new InvalidOperationException();
			}

			XElement gridSize = new XElement("entry");
			gridSize.Add(new XAttribute("key", "GRID_SIZE"), new XText(this.mappingDocument.GridSize.ToString()));

			// The grid size entry goes before the document entry; Deserialize accepts these
			// entries in either order.
			properties.Add(gridSize);
			properties.Add(mapperDoc);
			
			return properties.ToString();
		}

		/// <summary>
		/// Marks only this model as unmodified; the mapping document is not touched here.
		/// </summary>
		public void ResetModified()
		{
			this.IsModified = false;
		}
		#endregion

		/// <summary>
		/// Delegates to the mapping document, which is read without a null check.
		/// </summary>
		public override string ToString()
		{
			return this.mappingDocument.ToString();
		}
	}
}
