/*
 * Builds schema element and attribute models that all carry one input/output kind, chosen when the
 * factory is constructed. Each create method takes a name and each copy method takes an existing
 * node, and both pass the stored kind to the node's constructor. Nodes made by one factory
 * instance therefore share the same side of the mapping. The four methods are virtual so that
 * subclasses can return specialized node types. The standalone schema tree, for example, passes an
 * Input factory to SchemaParser.Parse.
 */
namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
    /// <summary>
    /// スキーマモデルノードクラスのインスタンスを生成するファクトリクラスです。
    /// </summary>
    public class SchemaNodeModelFactory
    {
        // Ｉ／Ｏ入出力属性
        private readonly MappingIOModel.InputOutput inputOutput;

        /// <summary>
        /// スキーマモデルノードクラスのインスタンスを生成するファクトリクラスを構築します。
        /// </summary>
        /// <param name="inputOutput">Ｉ／Ｏ入出力属性</param>
        public SchemaNodeModelFactory(MappingIOModel.InputOutput inputOutput)
        {
            // The field is readonly, so a factory never switches sides after construction.
            this.inputOutput = inputOutput;
        }

        /// <summary>
        /// Ｉ／Ｏ入出力属性を取得します。
        /// </summary>
        public MappingIOModel.InputOutput InputOutput
        {
            // Lets callers find out which side of the mapping this factory produces nodes for.
            get { return this.inputOutput; }
        }

        /// <summary>
        /// スキーマ要素モデルクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="name">要素名</param>
        /// <returns>スキーマ要素モデルクラスのインスタンス</returns>
        public virtual SchemaElementModel CreateSchemaElementModel(string name)
        {
            // The new element gets only its name and the factory's kind.
            return new SchemaElementModel(name, this.inputOutput);
        }

        /// <summary>
        /// スキーマ要素モデルクラスのインスタンスを複製します。
        /// </summary>
        /// <param name="source">複製元</param>
        /// <returns>スキーマ要素モデルクラスのインスタンス</returns>
        public virtual SchemaElementModel CopySchemaElementModel(SchemaElementModel source)
        {
            // The factory's kind is passed with the source, so the copy is built for this
            // factory's side.
            return new SchemaElementModel(source, this.inputOutput);
        }

        /// <summary>
        /// スキーマ属性
        /// </summary>
        /// <param name="name">属性名</param>
        /// <returns>スキーマ属性モデルクラスのインスタンス</returns>
        public virtual SchemaAttributeModel CreateSchemaAttributeModel(string name)
        {
            // Attribute counterpart of the element method above; it uses the same stored kind.
            return new SchemaAttributeModel(name, this.inputOutput);
        }

        /// <summary>
        /// スキーマ属性モデルクラスのインスタンスを複製します。
        /// </summary>
        /// <param name="source">複製元</param>
        /// <returns>スキーマ属性モデルクラスのインスタンス</returns>
        public virtual SchemaAttributeModel CopySchemaAttributeModel(SchemaAttributeModel source)
        {
            // Copies an attribute and passes this factory's kind, matching the element copy
            // method.
            return new SchemaAttributeModel(source, this.inputOutput);
        }
    }
}
