/*
 * Drives the triggers screen's view model against StudioServer with canned getTasks answers and
 * checks the commands it sends. One test checks how a trigger's properties are flattened into
 * key/value property elements of an addTask command. Another checks how pasting clipboard copies
 * picks fresh names and disables paste until the copies are answered. The last checks that a
 * rename answered after a refresh replaces the refreshed item instead of adding a second one.
 */
using System.Linq;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using Sollador.DataSpider.WebStudio.Views.MyApps.Triggers;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.MyApps
{
    [Collection("StudioServer")]
    public class TriggersTests
    {
        [Fact]
        public void ATriggersScheduleAndVariablesGoIntoItsCommand()
        {
            using (var server = new StudioServer())
            {
                // The server lists nightly before hourly, so the assertion below shows the task
                // list ordered by name.
                server.Answer("triggerManager/getTasks", c => Task("t2", "nightly") + Task("t1", "hourly"));
                var triggers = new MyTriggersViewModel(server.Login());
                server.Drain();
                Assert.Equal(new[] { "hourly", "nightly" }, triggers.TaskList.Tasks.Select(t => t.Name));

                var schedule = new SimpleProperty("schedule", "0 3 * * *");
                var variables = new TableProperty("variables", "name", "value");
                variables.AddRow(new[] { "region", "eu" });
                bool done = false;
                // Adds a new trigger with no id, disabled, and with a callback that records
                // completion.
                triggers.UpdateTask(UpdateTaskCommand.Add, "schedule_trigger", null, new Property[] { schedule, variables }, false, () => done = true);
                server.Drain();
                // Two rounds of Drain are needed before the addTask command and the done callback
                // can be checked.
                server.Drain();

                XElement command = server.Commands("triggerManager/addTask").Single();
                XElement operation = command.Element("TriggerOperation");
                Assert.Equal("schedule_trigger", (string)operation.Attribute("moduleName"));
                // The false passed to UpdateTask is sent as the text "False", and a null id leaves
                // out the id attribute altogether.
                Assert.Equal("False", (string)operation.Attribute("enabled"));
                Assert.Null(operation.Attribute("id"));
                // Each property is flattened into keyed property elements. A simple property
                // becomes name::value. A table becomes name::rows with its row count, plus
                // name::row::i::column::c for each cell; here the single row gives
                // variables::row::0::column::name = region.
                var sent = command.Elements("property").ToDictionary(p => (string)p.Attribute("key"), p => p.Value);
                Assert.Equal("0 3 * * *", sent["schedule::value"]);
                Assert.Equal("1", sent["variables::rows"]);
                Assert.Equal("region", sent["variables::row::0::column::name"]);
                Assert.Equal("eu", sent["variables::row::0::column::value"]);
                Assert.True(done);
            }
        }

        [Fact]
        public void PastedTriggersGetNamesOfTheirOwnAndPasteWaitsForTheCopies()
        {
            using (var server = new StudioServer())
            {
                server.Answer("triggerManager/getTasks", c => Task("t1", "nightly"));
                server.Answer("triggerManager/copyTask", c => Task("t9", (string)c.Element("newName")));
                var triggers = new MyTriggersViewModel(server.Login());
                server.Drain();
                Assert.False(triggers.IsPasteEnabled);

                TaskItem nightly = triggers.TaskList.Tasks.Single();
                // The same item is put on the clipboard twice, and any clipboard content enables
                // paste.
                triggers.IntoClipboard(new[] { nightly, nightly });
                Assert.True(triggers.IsPasteEnabled);
                // Paste is disabled while the copyTask requests are unanswered, and enabled again
                // once they are.
                triggers.Copy();
                Assert.False(triggers.IsPasteEnabled);
                server.Drain();

                // Each copy is sent under its own new name, and neither takes the original's name.
                string[] names = server.Commands("triggerManager/copyTask").Select(c => (string)c.Element("newName")).ToArray();
                Assert.Equal(2, names.Distinct().Count());
                Assert.DoesNotContain("nightly", names);
                // The original plus the two answered copies, each echoing its requested name.
                Assert.Equal(3, triggers.TaskList.Tasks.Count);
                Assert.True(triggers.IsPasteEnabled);
            }
        }

        [Fact]
        public void ARenameAnsweredAfterARefreshReplacesTheRefreshedItem()
        {
            using (var server = new StudioServer())
            {
                server.Answer("triggerManager/getTasks", c => Task("t1", "nightly"));
                server.Answer("triggerManager/renameTask", c => Task("t1", "daily"));
                var triggers = new MyTriggersViewModel(server.Login());
                server.Drain();
                TaskItem nightly = triggers.TaskList.Tasks.Single();

                // The refresh and the rename are both pending when Drain answers them. A single
                // daily item at the end shows that the rename's answer replaced the refreshed item
                // instead of being added beside it.
                triggers.Refresh();
                nightly.Name = "daily";
                server.Drain();

                Assert.Equal(new[] { "daily" }, triggers.TaskList.Tasks.Select(t => t.Name));
            }
        }

        /// <summary>
        /// Builds one task element in which only the id and the name vary.
        /// </summary>
        private static string Task(string id, string name)
        {
            return string.Format("<task id='{0}' name='{1}' moduleName='schedule_trigger' moduleDisplayName='Schedule' detail='' service='S'"
                + " script='main' type='' status='' statusString='' logLevel='' lastExecutionTime='0' lastExecutionResult=''"
                + " created='1700000000000' modified='1700000000000' owner='alice'/>", id, name);
        }
    }
}
