/*
 * Tests a project's custom logic definitions and the mapper icons that use them. It covers reading
 * the palette XML given to CustomLogicDefinitionsExpression and writing it back, refusing
 * definitions with missing parts, name checks in the group and input handler edit view models, and
 * how an icon's inputs and error state follow the definition it points at by ID. Each test makes
 * its own StudioServer and mapper context. Changes made through the project's
 * CustomLogicDefinitions, such as adding or removing a handler or a definition, are seen in the
 * icons that reference that definition.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using AssertionException = Sollador.DataSpider.Framework.Assertion.AssertionException;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.Mapper
{
    /// <summary>
    /// Shares the "StudioServer" collection, so xUnit never runs these tests at the same time as
    /// the others in it.
    /// </summary>
    [Collection("StudioServer")]
    public class CustomLogicTests
    {
        /// <summary>
        /// d1 "trim" sits at the top level. Group "text" holds group "join", which holds d2 "pair".
        /// Pair's output handler links to h2, its second input handler, "right".
        /// </summary>
        private const string Palette =
            "<palette type='project' version='2.3'>" +
            "<definition comment='plain' id='d1' name='trim'><gridSize>8</gridSize><mapping/></definition>" +
            "<group name='text' comment='strings'><group name='join'>" +
            "<definition comment='joins' id='d2' name='pair'><gridSize>16</gridSize><mapping>" +
            "<outputHandler><links><ref id='h2'/></links></outputHandler>" +
            "<inputHandlers><inputHandler comment='left side' id='h1' name='left'/><inputHandler comment='' id='h2' name='right'/></inputHandlers>" +
            "</mapping></definition></group></group></palette>";

        private static ProjectModel NewProject(DesignerContext context)
        {
            // A bare project named p1. Its definitions come only from the palette text the tests
            // assign.
            return new ProjectModel(context) { RepositoryPath = "/repo/p1", Name = "p1" };
        }

        [Fact]
        public void CustomLogicDefinitionsAreReadFromTheirXmlAndWrittenBack()
        {
            using var server = new StudioServer();
            var context = MapperFixture.NewContext(server);
            var project = NewProject(context);

            project.CustomLogicDefinitionsExpression = Palette;
            var again = NewProject(context);
            // The second project is filled from the first one's written-back text, so the loop
            // checks both the first read and a full round trip.
            again.CustomLogicDefinitionsExpression = project.CustomLogicDefinitionsExpression;

            foreach (var definitions in new[] { (CustomLogicDefinitions)project.CustomLogicDefinitions, (CustomLogicDefinitions)again.CustomLogicDefinitions })
            {
                // A nested group is named by its slash-joined path. A group with no comment
                // attribute reads back with an empty comment.
                Assert.Equal(new[] { "text:strings", "text/join:" }, definitions.Groups.Select(g => g.Name + ":" + g.Comment));
                CustomLogicDefinition trim = definitions.GetDefinitionByID("d1");
                // A definition at the palette's top level has an empty Group.
                Assert.Equal(new[] { "trim", "plain", "", "8" }, new[] { trim.Name, trim.Comment, trim.Group, trim.GridSize.ToString() });
                // Pair is looked up by its name together with the path of its group.
                CustomLogicDefinition pair = definitions.GetDefinition("pair", "text/join");
                Assert.Equal(16, pair.GridSize);
                CustomLogicMappingDocumentModel mapping = pair.Mapping;
                Assert.Equal(new[] { "left:left side", "right:" }, mapping.InputHandlers.Children.Select(h => h.Name + ":" + h.Comment));
                // The output handler's reference to id h2 resolves to the second input handler
                // object.
                Assert.Same(mapping.InputHandlers[1], mapping.OutputHandler.GetInputLink(0).InputSource);
                Assert.Equal(1, mapping.Links.ChildCount);
            }
        }

        [Fact]
        public void ADefinitionThatCannotBeReadIsRefused()
        {
            using var server = new StudioServer();
            var context = MapperFixture.NewContext(server);
            var project = NewProject(context);

            // a definition must carry its comment and its mapping, and a group its name
            Assert.Throws<AssertionException>(() =>
                CustomLogicDefinitionSerializer.Deserialize(project, "<palette><definition id='d1' name='trim'><mapping/></definition></palette>"));
            // The group here has no name attribute.
            Assert.Throws<AssertionException>(() =>
                CustomLogicDefinitionSerializer.Deserialize(project, "<palette><group><definition comment='' id='d1' name='trim'><mapping/></definition></group></palette>"));
            // This definition has its comment but no mapping element.
            AssertionException missing = Assert.Throws<AssertionException>(() =>
                CustomLogicDefinitionSerializer.Deserialize(project, "<palette><definition comment='' id='d1' name='trim'/></palette>"));
            // The error message names both the missing part and the definition.
            Assert.Contains("mapping of definition trim", missing.Message);
        }

        [Fact]
        public void AnEditedGroupOrInputHandlerMayKeepItsName()
        {
            using var server = new StudioServer();
            var project = NewProject(MapperFixture.NewContext(server));
            project.CustomLogicDefinitionsExpression = Palette;
            var definitions = (CustomLogicDefinitions)project.CustomLogicDefinitions;
            CustomLogicDefinition pair = definitions.GetDefinition("pair", "text/join");

            // The view model starts with the group's own name "text", and setting that same name
            // again is accepted. "text/join" belongs to another group, so it is refused.
            var group = new CustomLogicGroupConfigViewModel(definitions, "text") { Name = "text" };
            Assert.Throws<ValidationException>(() => group.Name = "text/join");
            // Likewise "left" stays allowed for its own handler, but "right" is taken by the
            // second handler.
            var handler = new EditHandlerViewModel(pair, pair.Mapping.InputHandlers[0]) { Name = "left" };
            Assert.Throws<ValidationException>(() => handler.Name = "right");
        }

        [Fact]
        public void ACustomLogicIconTakesItsInputsFromItsDefinition()
        {
            using var server = new StudioServer();
            var context = MapperFixture.NewContext(server);
            var script = MapperFixture.NewScript(context);
            var definitions = (CustomLogicDefinitions)script.ScriptModel.Project.CustomLogicDefinitions;
            // The last argument is the ID, since "d2" later finds this definition through
            // GetDefinitionByID.
            CustomLogicDefinition pair = definitions.CreateDefinition("pair", "joins", "", "d2");
            pair.Mapping.AddInputHandler(new CustomLogicHandlerModel(MappingIOModel.InputOutput.Input) { Name = "left" });
            pair.Mapping.AddInputHandler(new CustomLogicHandlerModel(MappingIOModel.InputOutput.Input) { Name = "right" });
            MappingDocumentModel doc = MapperFixture.NewMapping(script, MappingType.Document).MappingDocument;
            doc.InputSchema.SetSchema("<order><item/><note/></order>");
            var configurator = new CustomLogicConfigurator();

            // Only after SetDefinitionId does the icon take its two String input slots from pair's
            // two handlers.
            LogicModel icon = configurator.CreateLogicModel(doc, null);
            doc.Logics.Add(icon);
            CustomLogicConfigurator.SetDefinitionId(icon, "d2");
            Assert.Equal("pair", definitions.GetDefinitionByID(CustomLogicConfigurator.GetDefinitionId(icon)).Name);
            Assert.Equal(new[] { HandlerType.String, HandlerType.String }, icon.InputTypes);
            Assert.False(icon.HasError);

            // the icon follows the definition's handlers; a removed handler takes its link along
            doc.AddLink(doc.InputSchema.RootElement.Elements[0], icon, 0);
            // "note" goes into slot 1, and "item" into slot 0 on the line above.
            LinkModel note = doc.AddLink(doc.InputSchema.RootElement.Elements[1], icon, 1);
            // Removing "left" drops slot 0 and the item link in it. The note link moves down from
            // slot 1 to slot 0, which leaves one link in the document.
            pair.Mapping.RemoveInputHandler(pair.Mapping.InputHandlers[0]);
            Assert.Equal(new[] { HandlerType.String }, icon.InputTypes);
            Assert.Same(note, icon.GetInputLink(0));
            Assert.Equal(0, note.ConnectorIndex);
            Assert.Equal(1, doc.Links.ChildCount);

            // an icon whose definition is gone is in error
            definitions.RemoveDefinition(pair);
            Assert.True(icon.HasError);
            // A second icon points at an ID that no definition has.
            LogicModel stray = configurator.CreateLogicModel(doc, null);
            CustomLogicConfigurator.SetDefinitionId(stray, "nowhere");
            Assert.True(stray.HasError);
            // once it takes an existing definition it is not, nor when a definition it left is removed
            CustomLogicDefinition solo = definitions.CreateDefinition("solo", "", "", "d3");
            definitions.CreateDefinition("duo", "", "", "d4");
            // Pointing at an existing definition clears the error.
            CustomLogicConfigurator.SetDefinitionId(stray, "d3");
            Assert.False(stray.HasError);
            // The icon leaves d3 for d4, which has no handlers.
            CustomLogicConfigurator.SetDefinitionId(stray, "d4");
            // and a definition it left no longer changes its inputs
            solo.Mapping.AddInputHandler(new CustomLogicHandlerModel(MappingIOModel.InputOutput.Input) { Name = "only" });
            // The handler added to solo does not reach stray, whose inputs still follow d4's empty
            // handler list.
            Assert.Empty(stray.InputTypes);
            definitions.RemoveDefinition(solo);
            // Removing the definition the icon left does not put the icon in error.
            Assert.False(stray.HasError);

            // nor can a custom logic be placed inside a custom logic's own mapping
            Assert.Throws<ArgumentException>(() => configurator.CreateLogicModel(pair.Mapping, null));
        }
    }
}
