/*
 * Represents a named layer belonging to one MappingDocumentModel; it keeps a reference to that
 * document plus a name and a default-name-single-layer flag held in typed fields.
 */
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    /// <summary>
    /// <see cref="MappingDocumentModel"/> に対して複数のレイヤーを適用します。
    /// </summary>
    public class LayerModel : DataModel
    {
        public static readonly string KeyName = "name";
        public static readonly string KeyIsDefaultNameSingleLayer = "isDefaultNameSingleLayer";

        private readonly MappingDocumentModel mappingDocumentModel;

        /// <summary>
        /// Empty until set; Name reads it through TypedValue and writes through Value.
        /// </summary>
        private readonly StringField name = new StringField(KeyName, "");
        private readonly BooleanField defaultNameSigleLayer = new BooleanField(KeyIsDefaultNameSingleLayer, false);

        public LayerModel(MappingDocumentModel mappingDocumentModel)
        {
            this.mappingDocumentModel = mappingDocumentModel;
        }

        /// <summary>
        /// Same as the other constructor but passes id to the base DataModel.
        /// </summary>
        public LayerModel(MappingDocumentModel mappingDocumentModel, string id) : base(id)
        {
            this.mappingDocumentModel = mappingDocumentModel;
        }

        /// <summary>
        /// Adds the name field to this model's field set.
        /// </summary>
        protected override void Initialize()
        {
            AddField(this.name);
        }

        public MappingDocumentModel MappingDocumentModel
        {
            get { return this.mappingDocumentModel; }
        }

        public string Name
        {
            get { return name.TypedValue; }
            set { name.Value = value; }
        }

        /// <summary>
        /// Defaults to false and is backed by its own BooleanField.
        /// </summary>
        public bool IsDefaultNameSingleLayer
        {
            get { return defaultNameSigleLayer.TypedValue; }
            set { defaultNameSigleLayer.Value = value; }
        }
    }
}
