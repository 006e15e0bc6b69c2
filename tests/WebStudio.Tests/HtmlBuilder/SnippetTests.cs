/*
 * Checks the HTML and Velocity text that code snippets generate from schemas parsed from sample
 * XML. It covers page templates per HTML version, loops laid out as one table or as a sheet per
 * item, element and attribute paths, the prefix for script variables, and table-style data read by
 * column. It also checks that a snippet missing a setting refuses to generate and that the root
 * element is refused as a loop target.
 */
using System;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Xunit;

namespace WebStudio.Tests.HtmlBuilder
{
    /// <summary>
    /// The Velocity text that the code snippets write for a template, from the input data's schema.
    /// </summary>
    public class SnippetTests
    {
        private const string Key = "KEY_COMPONENT_INPUTDATA_in1";

        private static SchemaElementModel Parse(string sample)
        {
            // Parses a sample document into an input-side schema tree and returns its root
            // element, whose Elements are the children.
            return SchemaParser.Parse(sample, new SchemaNodeModelFactory(MappingIOModel.InputOutput.Input));
        }

        private static SchemaElementCodeSnippet Element(SchemaElementModel element)
        {
            // Every element snippet here reads argument in1 through this key, so its path starts
            // with "$component.in1".
            return new SchemaElementCodeSnippet { XmlInputKey = Key, Element = element };
        }

        private static string Text(ICodeSnippet snippet)
        {
            // Line endings are reduced to "\n" so the expected text does not depend on the
            // platform.
            return snippet.GenerateCode().Replace("\r\n", "\n");
        }

        [Fact]
        public void PageTemplatesFollowTheHtmlVersion()
        {
            Assert.StartsWith("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\"", Text(new HtmlTemplateCodeSnippet(HtmlVersion.Html4)));
            Assert.StartsWith("<!DOCTYPE html>\n<html lang=\"ja\">", Text(new HtmlTemplateCodeSnippet(HtmlVersion.Html5)));
            Assert.EndsWith("<body>\n\n<!-- ここにコンテンツを入れてください -->\n\n</body>\n</html>", Text(new HtmlTemplateCodeSnippet(HtmlVersion.Html5)));
            // The XHtml version has no page template, so the text is empty.
            Assert.Equal("", Text(new HtmlTemplateCodeSnippet(HtmlVersion.XHtml)));
        }

        [Fact]
        public void ALoopExpandsIntoATableOrASheetPerItem()
        {
            // The ds:comment on name becomes the header text "Name"; price has none, so its header
            // cell is empty.
            SchemaElementModel row = Parse(
                "<rows xmlns:ds='http://www.sollador.com/DataSpider2.0/Adapter'><row><name ds:comment='Name'/><price/></row></rows>").Elements[0];
            var table = new LoopCodeSnippet(Element(row)) { ExpansionFormatType = ExpansionFormatType.Table, HtmlVersion = HtmlVersion.Html4 };
            var sheet = new LoopCodeSnippet(Element(row)) { ExpansionFormatType = ExpansionFormatType.SingleSheet, HtmlVersion = HtmlVersion.Html5 };

            // As a table, the header row is written once before #foreach and each item adds one
            // tr. As a sheet, the whole table sits inside the loop, with one th and td row per
            // child element.
            Assert.Equal(
                "<table>\n<tr>\n  <th>Name</th>\n  <th></th>\n</tr>\n" +
                "<!-- in1 による繰り返し処理 ： 開始 -->\n#foreach( $item in $component.in1.getChildren(\"row\") )\n" +
                "<tr>\n  <td>$item.getChild(\"name\").getText()</td>\n  <td>$item.getChild(\"price\").getText()</td>\n</tr>\n" +
                "#end\n<!-- in1 による繰り返し処理 ： 終了 -->\n</table>\n", Text(table));
            Assert.Equal(
                "<!-- in1 による繰り返し処理 ： 開始 -->\n#foreach( $item in $component.in1.getChildren(\"row\") )\n<table>\n<tbody>\n" +
                "<tr>\n  <th>Name</th>\n  <td>$item.getChild(\"name\").getText()</td>\n</tr>\n" +
                "<tr>\n  <th></th>\n  <td>$item.getChild(\"price\").getText()</td>\n</tr>\n" +
                "</tbody>\n</table>\n#end\n<!-- in1 による繰り返し処理 ： 終了 -->\n", Text(sheet));
            // only a loop wrapped around the selection is complete without the wizard
            Assert.True(table.RequireSetting);
        }

        [Fact]
        public void PathsFollowTheSchemaAndHowTheDataIsInjected()
        {
            SchemaElementModel order = Parse("<order><items><item sku='1'/></items></order>");
            SchemaElementModel item = order.Elements[0].Elements[0];
            SchemaElementModel table = Parse(
                "<table xmlns:ds='http://www.sollador.com/DataSpider2.0/Adapter'><row><column ds:predicate='2'/></row></table>");

            // The item lies two levels below the root, so the intermediate items element is read
            // with getChild and the repeated item with getChildren.
            Assert.Equal("$component.in1.getChild(\"items\").getChildren(\"item\")", Text(Element(item)));
            // IsXmlScriptVariable switches the prefix from "$component" to "$start" while keeping
            // the rest of the path.
            Assert.Equal("$start.in1.getChild(\"items\").getChildren(\"item\")",
                Text(new SchemaElementCodeSnippet { XmlInputKey = Key, Element = item, IsXmlScriptVariable = true }));
            // An attribute path reads every element on the way with getChild and ends with
            // getAttributeValue.
            Assert.Equal("$component.in1.getChild(\"items\").getChild(\"item\").getAttributeValue(\"sku\")",
                Text(new SchemaAttributeCodeSnippet { XmlInputKey = Key, Attribute = item.Attributes[0] }));
            // a table's rows and columns are read through the table, not through its elements
            Assert.Equal("$component.in1.rows", Text(Element(table.Elements[0])));
            // The ds:predicate value 2 on the column becomes the argument of getColumnValue on the
            // rows.
            Assert.Equal("$component.in1.rows.getColumnValue(2)", Text(Element(table.Elements[0].Elements[0])));
        }

        [Fact]
        public void ASnippetWithoutItsSettingsWritesNothing()
        {
            SchemaElementModel order = Parse("<order><item/></order>");
            // Each snippet lacks a setting: a null variable, an element without a key, an
            // attribute without an attribute, a bare condition, and a loop over an empty element
            // snippet.
            ICodeSnippet[] unset =
            {
                new ScriptVariableCodeSnippet(null),
                new SchemaElementCodeSnippet { Element = order },
                new SchemaAttributeCodeSnippet { XmlInputKey = Key },
                new ConditionCodeSnippet(),
                new LoopCodeSnippet(new SchemaElementCodeSnippet()),
            };

            Assert.All(unset, snippet =>
            {
                // Every unset snippet reports that it needs settings and throws
                // InvalidOperationException instead of writing partial text.
                Assert.True(snippet.RequireSetting);
                Assert.Throws<InvalidOperationException>(() => snippet.GenerateCode());
            });
            // the root is the document itself, not something to repeat
            Assert.True(Element(order).HasError);
            // Only the root element is flagged; a child of the root passes. The error message
            // states that only elements can be given as the data to repeat over.
            Assert.False(Element(order.Elements[0]).HasError);
            Assert.Equal("要素だけを繰り返し対象データとして指定できます。", Element(order).ErrorMessage);
        }
    }
}
