/*
 * Document-mapping editor view model that adds global-schema commands to the schema nodes built by
 * the base editor. Each input or output schema node gets load, unlink and register commands. Load
 * and register call the mapper UI service with a callback that marks the node as having a global
 * schema and refreshes every root node on that side. Unlink clears the global schema name on the
 * component model and refreshes the same roots. The schema-updated overrides enable unlink only
 * while a name is set. The two unlink commands are created in Initialize and shared by all nodes
 * of their side, so they must exist before any node is built.
 */
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Mapper.Views
{
    public class DocumentMappingEditorViewModel : DataMappingEditorViewModel
    {
        /// <summary>
        /// One command per side, shared by every schema node of that side, so enabling or disabling
        /// it affects all of them at once.
        /// </summary>
        private SimpleCommand unlinkInputGlobalSchemaCommand;
        private SimpleCommand unlinkOutputGlobalSchemaCommand;

        public DocumentMappingEditorViewModel(DesignerContext designerContext, VariableProcessingComponentModel vpCompoenentModel)
            : base(designerContext, vpCompoenentModel)
        {

        }

        public override bool SupportsCustomLogic
        {
            get { return true; }
        }

        /// <summary>
        /// The command fields are assigned before base.Initialize runs. AddGlobalSchemaCommands and
        /// the schema-updated overrides read them, so they are already set if base initialization
        /// creates schema nodes or reports schema updates.
        /// </summary>
        public override void Initialize()
        {
            unlinkInputGlobalSchemaCommand = new SimpleCommand
            {
                ExecuteAction = delegate
                {
                    // The overrides read an empty name as unlinked: Length 0 disables the command.
                    variableProcessingComponentModel.InputGlobalSchemaName = "";
                    foreach (SchemaNodeViewModel node in inputDataRoot)
                    {
                        node.UpdateSchema();
                    }
                }
            };
            unlinkOutputGlobalSchemaCommand = new SimpleCommand
            {
                ExecuteAction = delegate
                {
                    variableProcessingComponentModel.OutputGlobalSchemaName = "";
                    foreach (SchemaNodeViewModel node in outputSchemaRoot)
                    {
                        node.UpdateSchema();
                    }
                }
            };

            base.Initialize();
        }

        protected override void InitTrees()
        {
            base.InitTrees();

            InitInputSchema();
            InitComponentVariable();
            InitInputScriptVariable();
            InitOutputSchema();
            InitOutputScriptVariable();
        }

        public override InputSchemaNodeViewModel CreateInputSchemaNode(InputSchemaModel inputSchema, bool temporarySchema = false)
        {
            var schemaNode = base.CreateInputSchemaNode(inputSchema, temporarySchema);
            if (schemaNode == null)
            {
                return null;
            }

            // The lookup reports back through a callback. IsGlobalSchemaPresent becomes true only
            // when a schema is found under the component's input global schema name, and false
            // when the callback receives null.
            DesignerContext.GetService<IGlobalSchemaService>()
                .GetGlobalSchema(variableProcessingComponentModel.InputGlobalSchemaName,
                                 schema => schemaNode.IsGlobalSchemaPresent = (schema != null));

            AddGlobalSchemaCommands(schemaNode, inputSchema);
            return schemaNode;
        }

        protected override SchemaNodeViewModel AddOutputSchema(OutputSchemaModel outputSchema)
        {
            var schemaNode = base.AddOutputSchema(outputSchema);
            if (schemaNode == null)
            {
                return null;
            }

            // Same presence check as on the input side, using the output global schema name.
            DesignerContext.GetService<IGlobalSchemaService>()
                           .GetGlobalSchema(variableProcessingComponentModel.OutputGlobalSchemaName,
                                            schema => schemaNode.IsGlobalSchemaPresent = (schema != null));

            AddGlobalSchemaCommands(schemaNode, outputSchema);
            return schemaNode;
        }
        protected override void InputSchemaUpdated(InputSchemaModel schema)
        {
            base.InputSchemaUpdated(schema);
            // Enables unlink only when a global schema name is set. The name must not be null, or
            // Length throws.
            unlinkInputGlobalSchemaCommand.IsEnabled = variableProcessingComponentModel.InputGlobalSchemaName.Length > 0;
        }

        protected override void OutputSchemaUpdated(OutputSchemaModel schema)
        {
            base.OutputSchemaUpdated(schema);
            unlinkOutputGlobalSchemaCommand.IsEnabled = variableProcessingComponentModel.OutputGlobalSchemaName.Length > 0;
        }

        /// <summary>
        /// Only the given node gets its presence flag set. The refresh covers every root node of
        /// the chosen side, not just this one.
        /// </summary>
        private void RefreshSchemaView(SchemaNodeViewModel node, bool input)
        {
            node.IsGlobalSchemaPresent = true;
            var root = input ? inputDataRoot : outputSchemaRoot;
            foreach (SchemaNodeViewModel child in root)
            {
                child.UpdateSchema();
            }
        }

        private void AddGlobalSchemaCommands(SchemaNodeViewModel node, SchemaBaseModel schema)
        {
            // The side is taken from the schema model. It picks the shared unlink command and
            // decides which root RefreshSchemaView refreshes.
            var input = (schema.InputOutput == Models.MappingIOModel.InputOutput.Input);

            // Load global schema command
            var loadGlobalSchemaCommand = new SimpleCommand
            {
                ExecuteAction = delegate
                {
                    // RefreshSchemaView is passed as the callback, so the tree refreshes when the
                    // service invokes it after loading.
                    MapperContext.MapperUiService.LoadGlobalSchema(
                        DesignerContext.StudioContext, MappingModel.VariableProcessingComponent, schema,
                        () => RefreshSchemaView(node, input));
                }
            };

            // Unlink global schema command
            var unlinkGlobalSchemaCommand = input ? unlinkInputGlobalSchemaCommand : unlinkOutputGlobalSchemaCommand;

            // Register global schema command
            var registerGlobalSchemaCommand = new SimpleCommand
            {
                ExecuteAction = delegate
                {
                    MapperContext.MapperUiService.RegisterGlobalSchema(
                        DesignerContext, MappingModel, schema, () => RefreshSchemaView(node, input));
                }
            };

            node.AddGlobalSchemaCommands(loadGlobalSchemaCommand, unlinkGlobalSchemaCommand, registerGlobalSchemaCommand);
        }
    }
}
