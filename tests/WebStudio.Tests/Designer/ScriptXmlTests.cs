// Built once WebStudio.Designer.dll holds the designer's models: DesignerContext waits for views
// that are not built yet (README, files left out). The test project then defines DESIGNER_MODELS.
#if DESIGNER_MODELS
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
            using var server = new StudioServer();
            var context = DesignerFixture.NewContext(server);
            var script = DesignerFixture.NewScript(context);
            var loop = DesignerFixture.Add(script, "ConditionalLoopComponent.simple", "loop");
            var stop = DesignerFixture.Add(script, "BreakComponent", "stop");
            var memo = (MemoModel)DesignerFixture.Add(script, "CommentComponent", "memo");
            script.AddProcessFlow(loop, stop);
            script.AddMemoLink(memo, stop);
            script.Comment = "nightly";
            ((SimpleLoopComponentModel)loop).Fields[SimpleLoopComponentModel.KeyLoopCount].Value = "${count}";

            string xml = new ScriptSerializer(context).Serialize(script);

            var copy = DesignerFixture.NewScript(context, "copy");
            DesignerFixture.Load(copy, xml);

            Assert.Equal(script.Components.Children.Where(c => c.IsSerializeTarget).Select(c => c.ID + ":" + c.ComponentName + ":" + c.Name).OrderBy(s => s),
                         copy.Components.Children.Where(c => c.IsSerializeTarget).Select(c => c.ID + ":" + c.ComponentName + ":" + c.Name).OrderBy(s => s));
            Assert.Equal(script.Relations.Children.Where(r => r.IsSerializeTarget).Select(r => r.RelationType + ":" + r.FromID + ">" + r.ToID).OrderBy(s => s),
                         copy.Relations.Children.Where(r => r.IsSerializeTarget).Select(r => r.RelationType + ":" + r.FromID + ">" + r.ToID).OrderBy(s => s));
            Assert.Equal("${count}", copy.LookupComponent(loop.ID).Fields[SimpleLoopComponentModel.KeyLoopCount].Expression);
            Assert.Equal(xml, new ScriptSerializer(context).Serialize(copy));
        }
    }
}
#endif
