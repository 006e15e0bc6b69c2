/*
 * Holds the element, attribute and type-attribute value names used when a script is written to or
 * read from XML, so readers and writers share one set of spellings. Three of the tag names reuse
 * key constants of ScriptContent, so the XML tag and the content key always stay the same text.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class ScriptXml
    {
        public static readonly string TagNameScript = "script";
        public static readonly string TagNameMemento = "memento";
        public static readonly string TagNameExtension = "extension";
        public static readonly string TagNameOption = "option";
        public static readonly string TagNameChildren = "children";
        public static readonly string TagNameBase = "base";
        public static readonly string TagNameProperty = "property";
        /// <summary>
        /// Tied to ScriptContent's key, so renaming that key also renames this XML element.
        /// </summary>
        public static readonly string TagNameCreated = ScriptContent.KeyCreated;
        public static readonly string TagNameLastUpdated = ScriptContent.KeyLastUpdated;
        public static readonly string TagNameMigrationFlows = "migrationFrows";
        public static readonly string TagNameTestArgumentValuesEnabled = "testArgumentValuesEnabled";
        public static readonly string TagNameGridSize = ScriptContent.KeyGridSize;

        public static readonly string TagNameTestArgumentValues = "testArgumentValues";
        /// <summary>
        /// Unlike the camel-case names around them, these two tags are upper case with underscores,
        /// and readers and writers must match them character for character.
        /// </summary>
        public static readonly string TagNameParallelStreamProcessing = "KEY_OPTION_PARALLEL_STREAM_PROCESSING";
        public static readonly string TagNameSupportsLargeData = "DATA_PROCESSING_CONNECTION_OPTION_XMLFW_CONF";
        public static readonly string TagNameDescription = "description";
        public static readonly string TagNameSchema = "shcema";

        public static readonly string AttributeNameType = "type";
        public static readonly string AttributeNameId = "id";
        public static readonly string AttributeNameChildren = "children";

        /// <summary>
        /// Values used with the type attribute.
        /// </summary>
        public static readonly string TypeValueAttributes = "attributes";
        public static readonly string TypeValueComponents = "components";
        public static readonly string TypeValueRelations = "relations";
        public static readonly string TypeValueVariables = "variables";
        public static readonly string TypeValueList = "list";
    }
}
