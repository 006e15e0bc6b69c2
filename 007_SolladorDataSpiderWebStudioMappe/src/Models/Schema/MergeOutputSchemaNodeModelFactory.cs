/*
 * Specializes the schema node factory for the output side of a merge mapping. The base constructor
 * fixes the I/O kind to Output, and all four create and copy methods are overridden. Each element
 * and attribute built here is therefore a merge-output model that is given the one merge mapping
 * document held by the factory. Code that holds a plain SchemaNodeModelFactory gets these types
 * through the virtual methods without knowing about them.
 */
namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
    /// <summary>
    /// マージスキーマモデルノードクラスのインスタンスを生成するファクトリクラスです。
    /// </summary>
    public class MergeOutputSchemaNodeModelFactory : SchemaNodeModelFactory
    {
        // マージマッピングドキュメントモデル
        private readonly MergeMappingDocumentModel mappingDocument;
        /// <summary>
        /// マージスキーマモデルノードクラスのインスタンスを生成するファクトリクラスを構築します。
        /// </summary>
        /// <param name="mappingDocument">マージマッピングドキュメントモデル</param>
        public MergeOutputSchemaNodeModelFactory(MergeMappingDocumentModel mappingDocument)
            : base(MappingIOModel.InputOutput.Output)
        {
            // Kept for the factory's whole life and passed to every node it creates or copies, so
            // all of them refer to the same document object.
            this.mappingDocument = mappingDocument;
        }

        /// <summary>
        /// スキーマ要素モデルクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="name">要素名</param>
        /// <returns>マージ出力スキーマ要素モデルクラスのインスタンス</returns>
        public override SchemaElementModel CreateSchemaElementModel(string name)
        {
            // Unlike the base version, no I/O kind is passed here; the new element receives the
            // mapping document instead.
            return new MergeOutputSchemaElementModel(name, this.mappingDocument);
        }

        /// <summary>
        /// スキーマ要素モデルクラスのインスタンスを複製します。
        /// </summary>
        /// <param name="source">複製元</param>
        /// <returns>マージ出力スキーマ要素モデルクラスのインスタンス</returns>
        public override SchemaElementModel CopySchemaElementModel(SchemaElementModel source)
        {
            // Copies the source into a merge-output element bound to this factory's document,
            // whatever document the source was tied to.
            return new MergeOutputSchemaElementModel(source, this.mappingDocument);
        }

        /// <summary>
        /// スキーマ属性
        /// </summary>
        /// <param name="name">属性名</param>
        /// <returns>マージ出力スキーマ属性モデルクラスのインスタンス</returns>
        public override SchemaAttributeModel CreateSchemaAttributeModel(string name)
        {
            // Attributes are built the same way as elements, with the name and the shared mapping
            // document.
            return new MergeOutputSchemaAttributetModel(name, this.mappingDocument);
        }

        /// <summary>
        /// スキーマ属性モデルクラスのインスタンスを複製します。
        /// </summary>
        /// <param name="source">複製元</param>
        /// <returns>マージ出力スキーマ属性モデルクラスのインスタンス</returns>
        public override SchemaAttributeModel CopySchemaAttributeModel(SchemaAttributeModel source)
        {
            // A copied attribute is bound to this factory's document, like copied elements.
            return new MergeOutputSchemaAttributetModel(source, this.mappingDocument);
        }
    }
}
