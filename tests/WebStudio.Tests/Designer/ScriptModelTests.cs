/*
 * Exercises the script designer's model against a live StudioServer: which process flows a script
 * accepts and what relation type each gets, renaming a variable inside component fields, copying a
 * component's output schema binding, keeping script indexes in a folder, undo and redo after
 * loading, and keeping bracket components in pairs. Each test makes its own server, designer
 * context and script through DesignerFixture and adds components by type name and component name.
 * It then changes the model and checks the relations, fields, indexes or saved XML that result.
 * The loaded tests share the TryCatchScript XML, which holds a try-catch bracket, a loop and two
 * plain components.
 */
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Models.IO;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.Designer
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, so these tests never start their
    /// StudioServer while another test in the "StudioServer" collection is running.
    /// </summary>
    [Collection("StudioServer")]
    public class ScriptModelTests
    {
        [Fact]
        public void ProcessFlowsAreMadeOnlyWhereTheComponentsMayBeLinked()
        {
            // The using declaration disposes the server when the test method returns.
            using var server = new StudioServer();
            var context = DesignerFixture.NewContext(server);
            var script = DesignerFixture.NewScript(context);
            // The cast works because the simple conditional loop type is added as a bracket
            // component, which has the EndModel used below.
            var loop = (BracketComponentModel)DesignerFixture.Add(script, "ConditionalLoopComponent.simple", "loop");
            var group = (BracketComponentModel)DesignerFixture.Add(script, "SubprocedureComponent.simple", "group");
            var retry = (BracketComponentModel)DesignerFixture.Add(script, "ConditionalLoopComponent.simple", "retry");
            var stop = DesignerFixture.Add(script, "BreakComponent", "stop");
            // A second script, so that "elsewhere" belongs to a script other than the one being
            // linked.
            var other = DesignerFixture.NewScript(context, "other");
            var elsewhere = DesignerFixture.Add(other, "BreakComponent", "elsewhere");
            // Taken before the three refused flows, so the assert below shows that none of them
            // added a relation.
            int before = script.Relations.ChildCount;

            // Refused: a bracket start to its own end, that end back to its start, and a component
            // in another script.
            script.AddProcessFlow(loop, loop.EndModel);
            script.AddProcessFlow(loop.EndModel, loop);
            script.AddProcessFlow(loop, elsewhere);
            Assert.Equal(before, script.Relations.ChildCount);

            // The relation type comes from the source: a loop start gives ConditionalLoopFlow, a
            // bracket end gives BracketCloseFlow, and a subprocedure start gives SubprocedureFlow.
            script.AddProcessFlow(loop, group);
            Assert.Equal(RelationType.ConditionalLoopFlow, group.InputProcessFlow.RelationType);
            // Linking group's end to loop's end closes group's bracket inside the loop.
            script.AddProcessFlow(group.EndModel, loop.EndModel);
            Assert.Equal(RelationType.BracketCloseFlow, group.EndModel.OutputProcessFlow.RelationType);
            script.AddProcessFlow(group, stop);
            Assert.Equal(RelationType.SubprocedureFlow, stop.InputProcessFlow.RelationType);
            // a component takes one process flow in: the new one replaces the old
            script.AddProcessFlow(retry, stop);
            // "stop" now takes its flow from retry, and only one relation still points at it, so
            // group's SubprocedureFlow was removed rather than kept next to the new one.
            Assert.Same(retry, stop.InputProcessFlow.FromModel);
            Assert.Single(script.Relations.Children, r => r.ToID == stop.ID);
        }

        [Fact]
        public void AVariableRenamedInTheScriptIsRenamedWhereComponentsUseIt()
        {
            using var server = new StudioServer();
            var context = DesignerFixture.NewContext(server);
            var script = DesignerFixture.NewScript(context);
            // "n" is chosen so that the field text also holds "${nn}", a longer name that begins
            // with the same letter.
            var count = new VariableModel(script) { Name = "n", ValueType = IoType.Integer };
            script.Variables.Add(count);
            var loop = (SimpleLoopComponentModel)DesignerFixture.Add(script, "ConditionalLoopComponent.simple", "loop");
            var body = DesignerFixture.Add(script, "BreakComponent", "body");
            script.AddProcessFlow(loop, body);
            // Value is set here and Expression is read back later, so the rename must reach the
            // field's stored expression.
            loop.Fields[SimpleLoopComponentModel.KeyLoopCount].Value = "${n}0${nn}";

            count.Name = "times";

            // Only the whole reference "${n}" changes. "${nn}" and the literal 0 between the two
            // references stay as they were.
            Assert.Equal("${times}0${nn}", loop.Fields[SimpleLoopComponentModel.KeyLoopCount].Expression);
            Assert.Contains("times", ComponentModelUtil.GetIncludedVariableNames(loop.Fields[SimpleLoopComponentModel.KeyLoopCount].Expression));
            // the loop's flow carries the compiled count, which names the variable by its new name
            Assert.Equal(new[] { "loop:count", "times", "nn" }, ((StringListField)loop.LoopFlow.Fields[LoopComponentModel.KeyArgumentValue]).TypedValue);
        }

        [Fact]
        public void AComponentIsCopiedWithAnOutputSchemaBoundToNothing()
        {
            using var server = new StudioServer();
            var context = DesignerFixture.NewContext(server);
            var script = DesignerFixture.NewScript(context);
            var stop = DesignerFixture.Add(script, "BreakComponent", "stop");
            // Binds "main_data" to null. The key then exists, but no schema is bound to it.
            stop.SetBoundOutputSchemaModel("main_data", null);

            var copy = stop.Copy(script);

            // The copy keeps the key and its null binding. It does not drop the key or bind a
            // schema to it.
            Assert.True(copy.BoundOutputSchemaModelExists("main_data"));
            Assert.Null(copy.GetBoundOutputSchemaModel("main_data"));
        }

        [Fact]
        public void ARenamedComponentIsRenamedOnlyBeforeTheColonOfAReference()
        {
            // "db:db2" becomes "x:db2". The "db2" after the colon is left alone even though it
            // starts with the old name.
            Assert.Equal("x:db2", ComponentModelUtil.ReplaceIdentifiableName("db:db2", "db", "x"));
        }

        [Fact]
        public void ARemovedScriptClosesTheGapAmongTheScriptsOfItsFolder()
        {
            using var server = new StudioServer();
            var context = DesignerFixture.NewContext(server);
            // The project comes from a first script, "a", which is not in folder "f".
            var project = DesignerFixture.NewScript(context, "a").ScriptModel.Project;
            project.Folders.Add(new FolderModel { Path = "f" });
            // x and y take indexes 0 and 1 among the scripts of folder "f".
            var x = new ScriptModel(context) { Name = "f/x", Index = 0, Project = project };
            var y = new ScriptModel(context) { Name = "f/y", Index = 1, Project = project };
            project.Scripts.Add(x);
            project.Scripts.Add(y);

            project.Scripts.Remove(x);

            // With x gone, y moves from index 1 down to 0.
            Assert.Equal(0, y.Index);
        }

        /// <summary>
        /// r1 is a TryFlow and r2 a CatchFlow with catchIndex 0. Both start at try-catch t1 and go
        /// to b1 and c1. l1 is a simple conditional loop, saved with no location.
        /// </summary>
        private const string TryCatchScript =
            "<script><memento><extension type='attributes'/></memento>" +
            "<children type='relations'>" +
            "<memento id='r1' type='TryFlow'><base type='attributes'><fromID>t1</fromID><toID>b1</toID></base></memento>" +
            "<memento id='r2' type='CatchFlow'><base type='attributes'><fromID>t1</fromID><toID>c1</toID><catchIndex>0</catchIndex></base></memento>" +
            "</children><children type='components'>" +
            "<memento id='t1' type='TryCatchFinallyComponent'><name>guard</name><extension type='attributes'><locationX>10</locationX></extension></memento>" +
            "<memento id='l1' type='ConditionalLoopComponent'><name>loop</name><extension type='attributes'><loopType>simple</loopType></extension></memento>" +
            "<memento id='b1' type='BreakComponent'><name>work</name></memento>" +
            "<memento id='c1' type='ContinueComponent'><name>recover</name></memento>" +
            "</children></script>";

        [Fact]
        public void AComponentEditIsUndoneAndRedoneButTheScriptsLoadingIsNot()
        {
            using var server = new StudioServer();
            var context = DesignerFixture.NewContext(server);
            var script = DesignerFixture.NewScript(context);
            DesignerFixture.Load(script, TryCatchScript);
            var loop = script.LookupComponent("l1");
            // Loading leaves nothing to undo.
            Assert.False(script.UndoManager.Undo());

            // Two edits, undone last first: LocationX, then Breakpoint.
            loop.Breakpoint = true;
            loop.LocationX = 40;

            Assert.True(script.UndoManager.Undo());
            // l1 was loaded with no locationX, so undoing the move gives back 0.
            Assert.Equal(0, loop.LocationX);
            Assert.True(script.UndoManager.Undo());
            Assert.False(loop.Breakpoint);
            Assert.True(script.UndoManager.Redo());
            Assert.True(loop.Breakpoint);
            // a new edit drops what was left to redo
            loop.LocationY = 8;
            // The new LocationY edit is now the only thing that can be undone.
            Assert.False(script.UndoManager.Redo());
        }

        [Fact]
        public void TryCatchAndLoopBracketsAreKeptInPairs()
        {
            using var server = new StudioServer();
            var context = DesignerFixture.NewContext(server);
            var script = DesignerFixture.NewScript(context);
            DesignerFixture.Load(script, TryCatchScript);
            var tryCatch = (TryCatchComponentModel)script.LookupComponent("t1");
            var loop = (BracketComponentModel)script.LookupComponent("l1");

            // Each start reaches its end through EndModel, and each end points back to the same
            // start.
            Assert.Same(tryCatch, tryCatch.EndModel.StartModel);
            Assert.Same(loop, loop.EndModel.StartModel);
            // The file links t1 straight to b1 and c1, but once loaded the flows hang off the try
            // part and the single catch part.
            Assert.Same(script.LookupComponent("b1"), tryCatch.TryModel.OutputProcessFlow.ToModel);
            Assert.Same(script.LookupComponent("c1"), tryCatch.CatchModels.Single().OutputProcessFlow.ToModel);
            // saved again, the try and catch flows point at what follows them, as they were loaded
            var saved = System.Xml.Linq.XDocument.Parse(new ScriptSerializer(context).Serialize(script));
            Assert.Equal(new[] { "b1", "c1" }, saved.Descendants("memento")
                .Where(m => (string)m.Attribute("id") == "r1" || (string)m.Attribute("id") == "r2")
                .Select(m => m.Element("base").Element("toID").Value));

            // Removing only the loop's end also removes its start.
            script.Components.Remove(loop.EndModel);
            Assert.DoesNotContain(loop, script.Components.Children);
            // Removing the try-catch start also removes its end, which leaves b1 and c1 in their
            // loaded order.
            script.Components.Remove(tryCatch);
            Assert.DoesNotContain(tryCatch.EndModel, script.Components.Children);
            Assert.Equal(new[] { "b1", "c1" }, script.Components.Children.Select(c => c.ID));
        }
    }
}
