/*
 * Round-trips scripts through ScriptSerializer and the fixture's loader. The first test serializes
 * a script with loop, break, continue and memo components, flows and a memo link, loads the text
 * into a fresh script, then compares components, relations, a field expression and the
 * re-serialized text. The second test loads a minimal saved script whose variable has a name and
 * nothing else.
 */
using System;
using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.Designer
{
    [Collection("StudioServer")]
    public class ScriptXmlTests
    {
        [Fact]
        public void AScriptOfComponentsAndFlowsIsWrittenAsXmlAndReadBackTheSame()
        {
            // The server is disposed when the test ends, because this class holds no shared
            // server.
            using var server = new StudioServer();
            var context = DesignerFixture.NewContext(server);
            var script = DesignerFixture.NewScript(context);
            var loop = DesignerFixture.Add(script, "ConditionalLoopComponent.simple", "loop");
            var stop = DesignerFixture.Add(script, "BreakComponent", "stop");
            var after = DesignerFixture.Add(script, "ContinueComponent", "after");
            var memo = (MemoModel)DesignerFixture.Add(script, "CommentComponent", "memo");
            script.AddProcessFlow(loop, stop);
            // The flow leaves the loop's end model rather than the loop itself.
            script.AddProcessFlow(((BracketComponentModel)loop).EndModel, after);
            script.AddMemoLink(memo, stop);
            script.Comment = "nightly";
            ((SimpleLoopComponentModel)loop).Fields[SimpleLoopComponentModel.KeyLoopCount].Value = "${count}";

            string xml = new ScriptSerializer(context).Serialize(script);

            var copy = DesignerFixture.NewScript(context, "copy");
            DesignerFixture.Load(copy, xml);

            // Only components marked as serialize targets are compared, sorted so that their order
            // in the children does not matter.
            Assert.Equal(script.Components.Children.Where(c => c.IsSerializeTarget).Select(c => c.ID + ":" + c.ComponentName + ":" + c.Name).OrderBy(s => s),
                         copy.Components.Children.Where(c => c.IsSerializeTarget).Select(c => c.ID + ":" + c.ComponentName + ":" + c.Name).OrderBy(s => s));
            // a bracket's end is made anew with its bracket, so a flow from it is told by its bracket
            Func<RelationModel, string> flow = r => r.RelationType + ":"
                + (r.FromModel is BracketEndModel end ? end.StartModel.ID + "/end" : r.FromID) + ">" + r.ToID;
            Assert.Equal(script.Relations.Children.Where(r => r.IsSerializeTarget).Select(flow).OrderBy(s => s),
                         copy.Relations.Children.Where(r => r.IsSerializeTarget).Select(flow).OrderBy(s => s));
            // The value set on the original comes back as the copy's Expression.
            Assert.Equal("${count}", copy.LookupComponent(loop.ID).Fields[SimpleLoopComponentModel.KeyLoopCount].Expression);
            // Writing the loaded copy gives exactly the same text, so a load followed by a save is
            // stable.
            Assert.Equal(xml, new ScriptSerializer(context).Serialize(copy));
        }

        [Fact]
        public void AScriptSavedWithoutTestArgumentValuesLoadsItsVariables()
        {
            using var server = new StudioServer();
            var context = DesignerFixture.NewContext(server);
            var script = DesignerFixture.NewScript(context);
            // The variable element holds only a name, with no other values saved, and it still
            // loads as one variable with that name.
            DesignerFixture.Load(script, "<script><memento><extension type='attributes'/></memento>" +
                "<children type='variables'><memento id='v1'><name>count</name></memento></children></script>");
            Assert.Equal("count", script.Variables.Children.Single().Name);
        }
    }
}
