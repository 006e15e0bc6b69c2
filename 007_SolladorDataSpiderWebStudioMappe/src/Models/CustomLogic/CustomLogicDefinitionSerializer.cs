/*
 * Reads and writes a project's custom logic definitions as XML, with a "palette" root that holds
 * nested "group" elements and "definition" elements. Deserialize clears the definitions collection
 * the project already owns and fills it again, so its result is that same object. Group nesting is
 * rebuilt by joining ancestor names with "/" into the path that each group and its definitions are
 * registered under. Serialize walks the group hierarchy depth first, writing child groups before a
 * group's own definitions and ungrouped definitions last, so a written string can be read back by
 * Deserialize.
 */
namespace Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;
    using Sollador.DataSpider.Framework.Assertion;
    using Sollador.DataSpider.WebStudio.Designer.Models.Project;
    using Sollador.DataSpider.WebStudio.Mapper.Models;

    /// <summary>
    /// <see cref="CustomLogicDefinitions"/>의 Definition 데이터를 문자열로 직렬화하거나 역직렬화합니다.
    /// </summary>
    public static partial class CustomLogicDefinitionSerializer
    {
        /// <summary>
        /// 문자열로 <see cref="CustomLogicDefinitions"/>을 역직렬화합니다.
        /// </summary>
        /// <param name="project">Definitions가 사용될 프로젝트</param>
        /// <param name="text">역직렬화할 데이터를 포함한 문자열</param>
        /// <returns>역직렬화된 데이터</returns>
        public static CustomLogicDefinitions Deserialize(ProjectModel project, string text)
        {
            // The project's own collection is cast, cleared and filled in place, so every holder
            // of project.CustomLogicDefinitions sees the loaded data and the old contents are gone
            // even if parsing then fails.
            CustomLogicDefinitions definitions = (CustomLogicDefinitions)project.CustomLogicDefinitions;
            definitions.ClearDefinitionsAndGroups();

            XDocument xDocument = XDocument.Parse(text);

            // Only direct children of the root are read here and get the empty group; definitions
            // nested inside groups are read by DeserializeGroup.
            foreach (XElement element in xDocument.Root.Elements("definition"))
            {
                DeserializeDefinition(project, element, definitions);
            }

            DeserializeGroup(project, xDocument.Root.Elements("group"), definitions);

            return definitions;
        }

        /// <summary>
        /// groupList works as a path stack shared down the recursion, holding the names from the
        /// top group to the current one.
        /// </summary>
        private static void DeserializeGroup(
            ProjectModel project, 
            IEnumerable<XElement> groupElements, 
            CustomLogicDefinitions definitions, 
            List<string> groupList = null)
        {
            foreach (var group in groupElements)
            {
                XAttribute name = group.Attribute("name");
                Assert.NotNull(name, "name of group");

                // The list is created on the first top-level group and then reused by sibling and
                // child calls; with no group elements it stays null and nothing is added.
                if(groupList == null)
                {
                    groupList = new List<string>();
                }

                groupList.Add(name.Value);

                var comment = group.Attribute("comment") != null ? group.Attribute("comment").Value : "";
                // The stack is never empty here, so Aggregate has a seed; for a group "B" inside
                // "A" the stack is ["A","B"] and fullPath is "A/B".
                var fullPath = groupList.Aggregate((parentGroup, childGroup) => parentGroup + "/" + childGroup);                
                definitions.AddGroup(fullPath, comment);

                // Child groups are registered before this group's own definitions are created,
                // because the recursion runs first.
                DeserializeGroup(project, group.Elements("group"), definitions, groupList);

                foreach (XElement element in group.Elements("definition"))
                {
                    DeserializeDefinition(project, element, definitions, fullPath);
                }

                // Pops this group's name so the next sibling starts from the parent's path;
                // without it a sibling "C" after "B" would get "A/B/C".
                groupList.RemoveAt(groupList.Count - 1);
            }
        }

        /// <summary>
        /// XML 형태로 표현된 문자열을 <see cref="CustomLogicDefinition"/>으로 변환합니다.
        /// </summary>
        /// <param name="project">Definitions가 사용될 프로젝트</param>
        /// <param name="definitionElement">Definition을 표현한 XML 객체</param>
        /// <param name="definitions">Definition을 담은 <see cref="CustomLogicDefinitions"/> 객체</param>
        /// <param name="group">Definition 가 속할 Group</param>
        /// <returns>역직렬화된 Definition</returns>
        public static CustomLogicDefinition DeserializeDefinition(
            ProjectModel project, XElement definitionElement, 
            CustomLogicDefinitions definitions, string group = "")
        {
            // The id, name and comment attributes and the mapping child are required, while
            // gridSize is optional.
            Assert.NotNull(
                definitionElement.Attribute("id"), "id of definition");

            Assert.NotNull(
                definitionElement.Attribute("name"), "name of definition");

            Assert.NotNull(
                definitionElement.Attribute("comment"), "comment of definition");

            var definition = definitions.CreateDefinition(
                definitionElement.Attribute("name").Value,
                definitionElement.Attribute("comment").Value,
                group,
                definitionElement.Attribute("id").Value);

            var gridSize = definitionElement.Element("gridSize");
            
            if(gridSize != null)
            {
                // int.Parse throws on a non-integer value; when the element is absent the GridSize
                // set by CreateDefinition is kept.
                definition.GridSize = int.Parse(gridSize.Value);
            }

            var mapping = definitionElement.Element("mapping");

            Assert.NotNull(
                mapping,
                "mapping of definition " + definition.Name);

            definition.DeserializeDocument(mapping);

            return definition;
        }

        /// <summary>
        /// <see cref="CustomLogicDefinitions"/>을 문자열로 직렬화합니다.
        /// </summary>
        /// <param name="customLogicDefinitions">직렬화할 <see cref="CustomLogicDefinitions"/></param>
        /// <returns>직렬화된 데이터를 포함한 문자열</returns>
        public static string Serialize(CustomLogicDefinitions customLogicDefinitions)
        {
            MemoryStream ms = new MemoryStream();

            XmlWriterSettings writerSettings = new XmlWriterSettings()
            {
                Encoding = new UTF8Encoding(false),
                Indent = true
            };

            // UTF8Encoding(false) writes no byte-order mark, so the decoded string does not start
            // with a U+FEFF character.
            using (XmlWriter writer = XmlWriter.Create(
                new StreamWriter(ms, new UTF8Encoding(false)), writerSettings))
            {
                // The version written is fixed; Deserialize reads neither the root's type nor its
                // version.
                writer.WriteStartElement("palette");
                writer.WriteAttributeString("type", "project");
                writer.WriteAttributeString("version", "2.3");

                // The flat group list is turned into a tree whose dynamic nodes expose Children,
                // Group and GroupName, as SerializeGroup uses them.
                var groupsNode = ToHierarchyGroups(customLogicDefinitions.Groups);

                foreach (dynamic group in groupsNode.Children)
                {
                    SerializeGroup(customLogicDefinitions, group, writer);
                }

                // Definitions with the empty group are the ones Deserialize reads straight from
                // the root.
                foreach (CustomLogicDefinition definition in customLogicDefinitions.GetDefinitionsByGroup(""))
                {
                    SerializeDefinition(definition, writer);
                }

                writer.WriteEndElement();
            }

            // Reads the buffer only after the using block has disposed the writer, which flushes
            // it and the StreamWriter, so every byte is in the stream.
            byte[] buffer = ms.ToArray();
            return Encoding.UTF8.GetString(buffer, 0, buffer.Length);
        }

        private static void SerializeGroup(CustomLogicDefinitions customLogicDefinitions, dynamic groupsNode, XmlWriter writer)
        {
            GroupDefinition group = groupsNode.Group;
            writer.WriteStartElement("group");
            writer.WriteAttributeString("comment", group.Comment);
            // The name attribute holds the node's own GroupName, while definitions are looked up
            // by the group's Name; on reading, the nested names are joined with "/" again.
            writer.WriteAttributeString("name", groupsNode.GroupName);

            foreach (dynamic childGroup in groupsNode.Children)
            {
                SerializeGroup(customLogicDefinitions, childGroup, writer);
            }

            foreach (CustomLogicDefinition definition in customLogicDefinitions.GetDefinitionsByGroup(group.Name))
            {
                SerializeDefinition(definition, writer);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the three attributes that DeserializeDefinition requires, and gridSize every
        /// time, so a round trip always takes the optional gridSize branch on reading.
        /// </summary>
        private static void SerializeDefinition(CustomLogicDefinition definition, XmlWriter writer)
        {
            writer.WriteStartElement("definition");
            writer.WriteAttributeString("comment", definition.Comment);
            writer.WriteAttributeString("id", definition.ID);
            writer.WriteAttributeString("name", definition.Name);

            writer.WriteStartElement("gridSize");
            writer.WriteValue(definition.GridSize);
            writer.WriteEndElement();

            // DeserializeDefinition expects a "mapping" child inside each definition element it
            // reads.
            definition.SerializeDocument(writer);

            writer.WriteEndElement();
        }
    }
}
