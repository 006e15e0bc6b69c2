/*
 * Models a document mapping between an input schema and an output schema. The constructor creates
 * both schema models, stores them in the fields registered by Initialize, subscribes to their
 * change events and computes SupportsPsp once. SupportsPsp is then recomputed whenever a logic is
 * added or removed or either schema changes, and a root-element update may first add the
 * table-to-table loop mapping. AddLink rejects loop links that break the table-to-table row rule
 * before delegating to the base.
 */
using System;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Resources.Mapper;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    public class DocumentMappingDocumentModel : MappingDocumentModel
    {
        public DocumentMappingDocumentModel(MappingModel mapping)
            : this(mapping, null)
        {
        }

        public DocumentMappingDocumentModel(MappingModel mapping, string id) : base(mapping, id)
        {
            var inputSchemaModel = new InputSchemaModel(this);
            // Fields[KeyInputSchema] exists only because Initialize registered it, so the
            // constructor depends on Initialize having run first.
            Fields[KeyInputSchema].Value = inputSchemaModel;
            inputSchemaModel.SchemaChanged += new EventHandler(this.OnInputSchemaChanged);
            inputSchemaModel.RootElementUpdated += new EventHandler<SchemaRootElementEventArgs>(this.OnInputSchemaRootElementUpdated);
            Add(inputSchemaModel);

            var outputSchemaModel = new OutputSchemaModel(this);
            Fields[KeyOutputSchema].Value = outputSchemaModel;
            outputSchemaModel.SchemaChanged += new EventHandler(this.OnOutputSchemaChanged);
            outputSchemaModel.RootElementUpdated += new EventHandler<SchemaRootElementEventArgs>(this.OnOutputSchemaRootElementUpdated);
            Add(outputSchemaModel);

            // Computes the initial flag after both schemas are in place, since the check reads
            // InputSchema and OutputSchema.
            UpdatePspSupported();
        }

        public override ProjectModel Project
        {
            get { return Mapping.Script.ScriptModel.Project; }
        }

        protected override void Initialize()
        {
            base.Initialize();
            AddField(new ModelReferenceField<InputSchemaModel>(KeyInputSchema));
            AddField(new ModelReferenceField<OutputSchemaModel>(KeyOutputSchema));
        }

        public override LinkModel AddLink(InputSource input, OutputTarget output, int connectorIndex = 0, LayerModel layer = null)
        {
            string message;
            // Validation runs first, so a rejected link is never passed to base.AddLink and
            // surfaces as a MappingException carrying the message.
            if (!CheckLoopLogicMapping(input, output, connectorIndex, out message))
            {
                throw new MappingException(message);
            }
            return base.AddLink(input, output, connectorIndex, layer);
        }

        protected override void OnLogicAddedHook()
        {
            UpdatePspSupported();
        }

        protected override void OnLogicRemovedHook()
        {
            UpdatePspSupported();
        }

        private void UpdatePspSupported()
        {
            // SupportsPsp ends true only if every logic supports PSP and each schema that has a
            // root element is a table model schema; with no logics and no root elements it stays
            // true.
            bool supports = true;
            // ロジックがPSPをサポートしているか。
            foreach (LogicModel logic in Logics)
            {
                if (!logic.IsPspSupported)
                {
                    supports = false;
                    break;
                }
            }
            // スキーマが始点ノードかつ対象CSVカラムでなければPSPをサポートしない。
            if (InputSchema != null && InputSchema.RootElement != null && !InputSchema.IsTableModelSchema())
            {
                supports = false;
            }
            // スキーマが始点ノードかつ対象CSVカラムでなければPSPをサポートしない。
            if (OutputSchema != null && OutputSchema.RootElement != null && !OutputSchema.IsTableModelSchema())
            {
                supports = false;
            }
            this.SupportsPsp = supports;
        }

        /// <summary>
        /// テーブルモデルのループ定義のマッピングに制限する。
        /// </summary>
        private bool CheckLoopLogicMapping(InputSource input, OutputTarget output, int connectorIndex, out string message)
        {
            // Only links touching a loop handler in a table-to-table model are restricted; every
            // other combination returns true.
            message = "";
            if (output is LogicModel)
            {
                // connectorIndex indexes the target logic's InputTypes, so it must lie within that
                // array.
                if (output.InputTypes[connectorIndex] == HandlerType.Loop || 
                    output.InputTypes[connectorIndex] == HandlerType.LoopBase)
                {
                    if (this.IsTable2TableModel())
                    {
                        // For example, linking a schema element named item, or another logic, into
                        // a Loop slot fails; only an element whose QName is row passes.
                        var element = input as SchemaElementModel;
                        if (element == null ||
                            element.QName != "row")
                        {
                            message = MapperStrings.LoopLogicMustLinkFromRowElement;
                            return false;
                        }
                    }
                }
            }
            if (input is LogicModel)
            {
                // Mirror check for the source side: a logic whose output is Loop or LoopBase may
                // only feed a row element.
                if (input.OutputType == HandlerType.Loop || input.OutputType == HandlerType.LoopBase)
                {
                    if (this.IsTable2TableModel())
                    {
                        var element = output as SchemaElementModel;
                        if (element == null ||
                            element.QName != "row")
                        {
                            message = MapperStrings.LoopLogicMustLinkFromRowElement;
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private void OnOutputSchemaRootElementUpdated(object sender, SchemaRootElementEventArgs e)
        {
            // Both root-update handlers run the same steps, so the loop mapping is attempted
            // whichever schema's root changes, and PSP support is recomputed afterwards.
            if (CanTable2TableLoopMapping())
            {
                AddTable2TableLoopMapping(InputSchema.RootElement, OutputSchema.RootElement);
            }
            UpdatePspSupported();
        }

        private void OnInputSchemaRootElementUpdated(object sender, SchemaRootElementEventArgs e)
        {
            if (CanTable2TableLoopMapping())
            {
                AddTable2TableLoopMapping(InputSchema.RootElement, OutputSchema.RootElement);
            }
            UpdatePspSupported();
        }

        private void OnOutputSchemaChanged(object sender, EventArgs eventArgs)
        {
            UpdatePspSupported();
        }

        private void OnInputSchemaChanged(object sender, EventArgs eventArgs)
        {
            UpdatePspSupported();
        }

        /// <summary>
        /// Reads the schema stored in the constructor; the cast expects the field to hold an
        /// InputSchemaModel.
        /// </summary>
        public override InputSchemaModel InputSchema
        {
            get { return (InputSchemaModel) Fields[KeyInputSchema].Value; }
        }

        public override OutputSchemaModel OutputSchema
        {
            get { return (OutputSchemaModel) Fields[KeyOutputSchema].Value; }
        }
    }
}
