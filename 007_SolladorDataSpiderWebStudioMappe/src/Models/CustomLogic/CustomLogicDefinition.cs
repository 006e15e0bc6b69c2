/*
 * Holds one user-defined part definition as a DataModel. Its group, name, comment, grid size and
 * mapping reference are registered as fields in Initialize and read and written through typed
 * properties. The constructor ties the definition to a project and creates a fresh mapping
 * document. The two document methods hand XML reading and writing of that mapping to the mapping
 * serializers.
 */
using System.Xml.Linq;
using System.Xml;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Services;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic
{
    public class CustomLogicDefinition : DataModel, NamedObject
    {
        public const string KeyGroup = "group";
        public const string KeyComment = "comment";
        public const string KeyName = "name";
        public const string KeyGridSize = "gridSize";
        public const string KeyMapping = "mapping";

        /// <summary>
        /// このユーザ定義の部品定義が所属するプロジェクト
        /// </summary>
        private readonly ProjectModel project;

        /// <summary>
        /// The id goes to the base DataModel; CustomLogicDefinitions.CreateDefinition passes null
        /// here when the caller gives no id.
        /// </summary>
        public CustomLogicDefinition(ProjectModel project, string name, string id)
            : base(id)
        {
            Assert.NotNull(project, "Project");

            this.project = project;

            Name = name;

            // Every definition starts with its own mapping document bound to the same project, and
            // DeserializeDocument later hands this same instance to the deserializer.
            Mapping = new CustomLogicMappingDocumentModel(project);
        }

        /// <summary>
        /// このユーザ定義の部品定義が所属するプロジェクト
        /// </summary>
        public ProjectModel Project { get { return project; } }

        protected override void Initialize()
        {
            AddField(new StringField(KeyGroup, ""));
            AddField(new StringField(KeyName, ""));
            AddField(new StringField(KeyComment, ""));
            // The grid size defaults to 0 until it is set.
            AddField(new IntField(KeyGridSize, 0));
            AddField(new ModelReferenceField(KeyMapping));
        }

        /// <summary>
        /// 所属するグループ名
        /// </summary>
        public string Group
        {
            get { return (string)Fields[KeyGroup].Value; }
            set { Fields[KeyGroup].Value = value; }
        }

        /// <summary>
        /// 名前
        /// </summary>
        public string Name
        {
            get { return (string)Fields[KeyName].Value; }
            set { Fields[KeyName].Value = value; }
        }

        /// <summary>
        /// コメント
        /// </summary>
        public string Comment
        {
            get { return (string)Fields[KeyComment].Value; }
            set { Fields[KeyComment].Value = value; }
        }
        
        /// <summary>
        /// ユーザ定義の部品作成時のグリッド間隔
        /// </summary>
        public int GridSize
        {
            // Reads through IntField.TypedValue, while the setter writes through the untyped Value
            // of the same field.
            get { return ((IntField)Fields[KeyGridSize]).TypedValue; }
            set { Fields[KeyGridSize].Value = value; }
        }

        /// <summary>
        /// ユーザ定義の部品が持つマッピング情報
        /// </summary>
        public CustomLogicMappingDocumentModel Mapping
        {
            get { return (CustomLogicMappingDocumentModel)Fields[KeyMapping].Value; }
            set
            {
                // Only null is rejected; the getter casts, so any stored value must be a
                // CustomLogicMappingDocumentModel.
                Assert.IsTrue(value != null, "value is not CustomLogicMappingDocumentModel");
                Fields[KeyMapping].Value = value;
            }
        }

        public void DeserializeDocument(XElement mappingElement)
        {
            MappingDocumentDeserializer.Deserialize(Mapping, mappingElement);
        }

        public void SerializeDocument(XmlWriter writer)
        {
            // Uses the custom-logic variant of the serializer and writes to the caller's writer.
            MappingDocumentSerializer.SerializeCustomLogic(Mapping,writer);
        }
    }
}
