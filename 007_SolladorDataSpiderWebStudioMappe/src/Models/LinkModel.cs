/*
 * Represents one link from an input source to an output target inside a mapping document. Each end
 * is held both as an object and as its ID string; the getters resolve a missing object from the ID
 * through the document's lookup methods and cache it, while the setters store the object and
 * overwrite the ID. ConnectorIndex picks the target's input slot, and IsLoopLink uses both ends to
 * decide whether the link carries a loop.
 */
using System.Text;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    /// <summary>
    /// 始点ハンドラから終点ハンドラへのリンクを表現します。
    /// </summary>
    public class LinkModel : DataModel
    {
        private const string LAYER_NAME = "layerName";

        private readonly MappingDocumentModel mappingDocumentModel;
        private InputSource inputSource;
        private OutputTarget outputTarget;
        /// <summary>
        /// Defaults to 0, the first input slot.
        /// </summary>
        private int connectorIndex;
        private readonly StringField layerName = new StringField(LAYER_NAME, "");

        public LinkModel(MappingDocumentModel mappingDocumentModel)
        {
            this.mappingDocumentModel = mappingDocumentModel;
        }

        public LinkModel(MappingDocumentModel mappingDocumentModel, string id) : base(id)
        {
            this.mappingDocumentModel = mappingDocumentModel;
        }

        public MappingDocumentModel MappingDocumentModel
        {
            get { return this.mappingDocumentModel; }
        }

        /// <summary>
        /// リンク始点ハンドラを取得または設定します。
        /// <br/>
        /// マッピング文書の要素（<see cref="SchemaElementModel"/>）、
        /// または論理ハンドラ（<see cref="LogicModel"/>）を始点ハンドラとすることができます。
        /// </summary>
        public InputSource InputSource
        {
            get
            {
                // Resolves lazily, e.g. after only InputSourceRef was set; a lookup that returns
                // null is not cached, so the next read tries again.
                if (this.inputSource == null && InputSourceRef != null)
                {
                    this.inputSource = this.mappingDocumentModel.LookupInputSource(InputSourceRef);
                }
                return this.inputSource;
            }
            set
            {
                this.inputSource = value;
                // Setting null throws NullReferenceException here, because the ID is read from the
                // new value.
                InputSourceRef = this.inputSource.ID;
            }
        }

        /// <summary>
        /// リンク終点ハンドラを取得または設定します。
        /// <br/>
        /// マッピング文書の要素（<see cref="SchemaElementModel"/>）、
        /// または論理ハンドラ（<see cref="LogicModel"/>）を終点ハンドラとすることができます。
        /// </summary>
        public OutputTarget OutputTarget
        {
            get
            {
                if (this.outputTarget == null && OutputTargetRef != null)
                {
                    // Same lazy resolution as InputSource, using LookupOutputTarget.
                    this.outputTarget = this.mappingDocumentModel.LookupOutputTarget(OutputTargetRef);
                }
                return this.outputTarget;
            }
            set
            {
                this.outputTarget = value;
                OutputTargetRef = this.outputTarget.ID;
            }
        }

        /// <summary>
        /// 終点ハンドラの入力スロットの番号を取得または設定します。
        /// <br/>
        /// <see cref="OutputTarget"/> がスキーマ要素の場合はこの値は使用されません。
        /// <br/>
        /// <see cref="OutputTarget"/> が論理ハンドラの場合、この値は入力スロットの番号に対応します。
        /// </summary>
        public int ConnectorIndex
        {
            get { return this.connectorIndex; }
            set { this.connectorIndex = value; }
        }

        /// <summary>
        /// Plain auto-properties, unlike layerName, so these IDs are not registered as model
        /// fields.
        /// </summary>
        public string InputSourceRef { get; set; }

        public string OutputTargetRef { get; set; }

        public bool IsLoopLink
        {
            get
            {
                // True when the source outputs Loop or LoopBase, or when the target's slot at
                // ConnectorIndex expects one; a negative ConnectorIndex skips the slot check.
                // InputSource must resolve to a non-null object, and OutputTarget too whenever the
                // slot check runs.
                return InputSource.OutputType == HandlerType.Loop ||
                       InputSource.OutputType == HandlerType.LoopBase ||
                       (ConnectorIndex >= 0 &&
                        (OutputTarget.InputTypes[ConnectorIndex] == HandlerType.Loop ||
                         OutputTarget.InputTypes[ConnectorIndex] == HandlerType.LoopBase));
            }
        }

        public string LayerName
        {
            get { return this.layerName.TypedValue; }
            set { this.layerName.Value = value; }
        }

        protected override void Initialize()
        {
            AddField(this.layerName);
        }

        public override string ToString()
        {
            var buffer = new StringBuilder();
            // Ends whose object is still null after lookup are left out; e.g. a link with only a
            // source prints an ID line and an InputSource line.
            buffer.Append("ID = ").AppendLine(ID);
            if (InputSource != null)
            {
                buffer.Append("InputSource = ").AppendLine(InputSource.ID);
            }
            if (OutputTarget != null)
            {
                buffer.Append("OutputTarget = ").AppendLine(OutputTarget.ID);
            }
            return buffer.ToString();
        }
    }
}
