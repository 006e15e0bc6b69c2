/*
 * Exercises the HTML builder editor's parts on a fresh StudioServer per test through
 * HtmlBuilderFixture. The input tree is checked under three categories: inputs with their schemas,
 * variables, and components' properties. It also checks the Velocity text InsertCodeSnippetCommand
 * raises for each hint and which hints can run with or without a selection. Further tests cover
 * which editor factories the step gets for its module name, that the tree follows script changes,
 * and that schema edits made in the tree are written back to the start's output constraint.
 */
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views;
using Sollador.DataSpider.WebStudio.Designer.Views.Adapter;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Models.IO;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.HtmlBuilder
{
    /// <summary>
    /// The HTML builder editor's input tree and its snippet command, as the editor makes them for a
    /// step that an XML argument of the script flows into.
    /// </summary>
    [Collection("StudioServer")]
    public class EditorTests
    {
        [Fact]
        public void TheInputTreeShowsEachInputsSchemaAndTheScriptsValues()
        {
            using (var server = new StudioServer())
            {
                // The root's children are the inputs category at index 0, the variables at 1 and
                // the components' properties at 2, as the indexing below relies on.
                var tree = new HtmlBuilderFixture(server).NewTree();

                MappingTreeNodeViewModel[] categories = tree.RootNode.Children.ToArray();
                var input = (HtmlBuilderInputSchemaNodeViewModel)categories[0].Children.Single();
                Assert.Equal("in1", input.Label);
                // The input node takes its label from the argument name and keeps the data flow's
                // input key.
                Assert.Equal("KEY_COMPONENT_INPUTDATA_in1", input.InputSchema.XmlInputKey);
                var row = (HtmlBuilderElementNodeViewModel)HtmlBuilderFixture.Find(input, "row");
                // For the fixture's schema, the row's attribute id is listed before its child
                // element name, and it is an attribute node.
                Assert.Equal(new[] { "id", "name" }, row.Children.Select(node => node.Label));
                Assert.IsType<HtmlBuilderAttributeNodeViewModel>(row.Children[0]);
                Assert.IsType<HtmlBuilderVariableNodeViewModel>(categories[1].Children.Single());
                MappingTreeNodeViewModel start = categories[2].Children.Single();
                Assert.Equal("start", start.Label);
                Assert.IsType<HtmlBuilderPropertyNodeViewModel>(start.Children.Single());
            }
        }

        [Fact]
        public void EachSnippetKindGivesItsVelocityText()
        {
            using (var server = new StudioServer())
            {
                var fixture = new HtmlBuilderFixture(server);
                var tree = fixture.NewTree();
                // A selection is set so that hints wrapping the selected text have something to
                // wrap.
                var command = new InsertCodeSnippetCommand(fixture.Context) { SelectedText = "<td>x</td>" };
                var inserted = new List<string>();
                // Line endings are reduced to "\n" so the expected strings do not depend on the
                // platform.
                command.InsertCodeSnippetRequested += (s, e) => inserted.Add(e.Arg.Replace("\r\n", "\n"));
                var row = (HtmlBuilderElementNodeViewModel)HtmlBuilderFixture.Find(tree.RootNode, "row");

                // Hints 1, 3 and 4 of the row are, in order, a loop around the selection, an empty
                // if/elseif/else, and the same condition with the selection in its first branch.
                command.Execute(row.CodeSnippetHints[1]);
                command.Execute(row.CodeSnippetHints[3]);
                command.Execute(row.CodeSnippetHints[4]);
                command.Execute(((HtmlBuilderAttributeNodeViewModel)row.Children[0]).CodeSnippetHints[0]);
                command.Execute(((HtmlBuilderVariableNodeViewModel)tree.RootNode.Children[1].Children[0]).CodeSnippetHints[0]);
                command.Execute(((HtmlBuilderPropertyNodeViewModel)tree.RootNode.Children[2].Children[0].Children[0]).CodeSnippetHints[0]);

                // The input's root element is rows, so the repeated row is reached with
                // getChildren. The attribute snippet instead reaches the row with getChild.
                const string element = "$component.in1.getChildren(\"row\")";
                Assert.Equal(new[]
                {
                    "#foreach( $item in " + element + " )\n<td>x</td>\n#end\n",
                    "\n#if( " + element + ".getText() )\n\n#elseif( " + element + ".getText() )\n\n#else\n\n#end\n",
                    "\n#if( " + element + ".getText() )\n<td>x</td>\n#elseif( " + element + ".getText() )\n\n#else\n\n#end\n",
                    "$component.in1.getChild(\"row\").getAttributeValue(\"id\")",
                    "$script.in1",
                    "$property.start.in1",
                }, inserted);
            }
        }

        [Fact]
        public void AnHtmlAdapterStepOpensInTheHtmlBuilder()
        {
            using (var server = new StudioServer())
            {
                var fixture = new HtmlBuilderFixture(server);
                // The adapters are registered here so the step can resolve its editor factories
                // from its module name.
                AdapterInitializer.Initialize();

                Assert.IsType<HtmlBuilderEditorViewModelFactory>(fixture.Step.GetAdapter<IEditorViewModelFactory>());
                Assert.IsType<HtmlBuilderEditorFactory>(fixture.Step.GetAdapter<IEditorFactory>());
                fixture.Step.ModuleName = "csv_adapter";
                // After the module changes to "csv_adapter", no HTML builder editor view model
                // factory is found.
                Assert.Null(fixture.Step.GetAdapter<IEditorViewModelFactory>());
            }
        }

        [Fact]
        public void OnlyAHintThatFitsTheSelectionRuns()
        {
            using (var server = new StudioServer())
            {
                var fixture = new HtmlBuilderFixture(server);
                var row = (HtmlBuilderElementNodeViewModel)HtmlBuilderFixture.Find(fixture.NewTree().RootNode, "row");
                var command = new InsertCodeSnippetCommand(fixture.Context);

                // the hints' separator, and the surrounding loop and condition while nothing is selected
                Assert.False(command.CanExecute(row.CodeSnippetHints[2]));
                Assert.False(command.CanExecute(row.CodeSnippetHints[1]));
                Assert.False(command.CanExecute(row.CodeSnippetHints[4]));
                // The plain condition needs no selection, unlike the loop and the condition that
                // wrap the selected text.
                Assert.True(command.CanExecute(row.CodeSnippetHints[3]));
                command.SelectedText = "<td>x</td>";
                Assert.True(command.CanExecute(row.CodeSnippetHints[1]));
                Assert.True(command.CanExecute(row.CodeSnippetHints[4]));
            }
        }

        [Fact]
        public void TheTreeFollowsTheScript()
        {
            using (var server = new StudioServer())
            {
                var fixture = new HtmlBuilderFixture(server);
                var tree = fixture.NewTree();
                MappingTreeNodeViewModel inputs = tree.RootNode.Children[0];
                MappingTreeNodeViewModel variables = tree.RootNode.Children[1];

                // Adding a variable adds a node to the variables category, and removing the data
                // flow leaves the inputs category empty.
                fixture.Script.Variables.Add(new VariableModel(fixture.Script) { Name = "count", ValueType = IoType.Integer });
                fixture.Script.Relations.Remove(fixture.Input);

                Assert.Equal(new[] { "in1", "count" }, variables.Children.Select(node => node.Label));
                Assert.Empty(inputs.Children);
            }
        }

        [Fact]
        public void EditingAnInputSchemaInTheTreeWritesItToTheScriptsArgument()
        {
            using (var server = new StudioServer())
            {
                var fixture = new HtmlBuilderFixture(server);
                var input = (HtmlBuilderInputSchemaNodeViewModel)fixture.NewTree().RootNode.Children[0].Children[0];

                SchemaElementModel row = input.InputSchema.RootElement.Elements[0];
                // Adding an element under row in the tree's schema changes the schema text on the
                // start's output constraint, and the tree shows the new node.
                row.Elements.Add(new SchemaElementModel("price", MappingIOModel.InputOutput.Input));

                string schema = fixture.Script.ScriptOriginComponentModel.OutputValueConstraints.Single().Schema;
                Assert.Contains("price", schema);
                Assert.NotNull(HtmlBuilderFixture.Find(input, "price"));
            }
        }
    }
}
