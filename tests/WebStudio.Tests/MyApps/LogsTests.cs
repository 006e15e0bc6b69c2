/*
 * Checks the execution log views: the condition dialog's items built from a saved search
 * condition, how its name check and option groups enable one another, and the My Logs view saving
 * a condition and filtering logs by it. Nightly builds the shared condition, and Log writes one
 * log element for the test server's answers. Only the last test starts a server, which is why the
 * class shares the StudioServer collection with the other server tests.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.ExecLog;
using Sollador.DataSpider.WebStudio.Views.MyApps.Logs;
using Sollador.DataSpider.WebStudio.Views.MyApps.Logs.Dialog;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.MyApps
{
    [Collection("StudioServer")]
    public class LogsTests
    {
        private static SearchCondition Nightly()
        {
            // Period of 3 weeks, failed runs with exit status 2, executors bob and carol, and exec
            // ID 42.
            SearchCondition condition = SearchCondition.Create("nightly").ToCondition();
            condition.TimeCondition = new TimeCondition(TimeConditionType.Period) { Number = 3, Unit = TimeUnit.Week };
            condition.ResultCondition = new ResultCondition { ExitStatus = 2 };
            condition.ResultCondition.AddType(ResultType.Failed);
            condition.ExecutorCondition = new ExecutorCondition(new[] { "bob", "carol" });
            condition.ExecIDCondition = new ExecIDCondition("42");
            return condition;
        }

        [Fact]
        public void TheConditionDialogShowsASavedConditionAsItsItems()
        {
            var info = new ConditionInfo(Nightly(), new[] { "alice", "bob" }, null);

            Assert.Equal("nightly", info.Name);
            Assert.True(info.IsTimeConditionChecked && info.IsPeriodChecked && info.IsPeriodEnabled);
            Assert.False(info.IsDateTimeEnabled);
            // NumberIndex and UnitIndex echo the condition's Number 3 and TimeUnit.Week.
            Assert.Equal(3, info.NumberIndex);
            Assert.Equal((int)TimeUnit.Week, info.UnitIndex);
            Assert.True(info.IsFailedChecked && info.IsExitStatusChecked && info.IsExitStatusEnabled);
            Assert.False(info.IsSucceededChecked || info.IsRunningChecked);
            Assert.Equal("2", info.ExitStatus);
            // Every known user is listed, checked when the condition names them; unknown names drop out.
            Assert.Equal(new[] { "alice", "bob" }, info.Users.Select(u => u.Name));
            Assert.Equal(new[] { false, true }, info.Users.Select(u => u.IsChecked));
            Assert.False(info.IsServiceConditionChecked);
            Assert.Equal("", info.ServiceName);
            Assert.True(info.IsExecIDConditionChecked);
            Assert.Equal("42", info.ExecID);
        }

        [Fact]
        public void ConditionNamesAreCheckedAndOptionsFollowTheirGroups()
        {
            var info = new ConditionInfo(Nightly(), new string[0], null);

            // A rejected name throws ValidationException, leaves Name as it was and clears
            // IsNameValid until a valid name is set again.
            Assert.Throws<ValidationException>(() => info.Name = "");
            Assert.False(info.IsNameValid);
            Assert.Throws<ValidationException>(() => info.Name = "a/b");
            Assert.Equal("nightly", info.Name);
            info.Name = "nightly";
            Assert.True(info.IsNameValid);

            // Unchecking Period checks DateTime instead; unchecking the whole time group then
            // disables it.
            info.IsPeriodChecked = false;
            Assert.True(info.IsDateTimeChecked && info.IsDateTimeEnabled);
            Assert.False(info.IsPeriodEnabled);
            info.IsTimeConditionChecked = false;
            Assert.False(info.IsDateTimeEnabled);

            // With Failed unchecked, both IsFailedEnabled and the exit status box are disabled.
            info.IsFailedChecked = false;
            Assert.False(info.IsFailedEnabled || info.IsExitStatusEnabled);
        }

        [Fact]
        public void MyLogsSavesAConditionAndShowsOnlyTheLogsItMatched()
        {
            using (var server = new StudioServer())
            {
                bool saved = false;
                // Three logs always; the saved condition, read '1,' and matched '1,3', is listed
                // only after addSearchCondition has set saved.
                server.Answer("execLogManager/getLogsAndSearchConditions", c =>
                    Log(1, "Orders") + Log(2, "Billing") + Log(3, "Audit")
                    + (saved ? "<condition name='nightly' read='1,' matched='1,3'/>" : ""));
                server.Answer("execLogManager/addSearchCondition", c => { saved = true; return ""; });
                server.Answer("execLogManager/addReadId", c => "<condition name='nightly' read='1,3,' matched='1,3'/>");
                StudioContext.Current = server.Login();

                var logs = new MyLogsViewModel();
                // The view loads through the command queue, so Drain is needed before reading
                // LogList.
                server.Drain();
                // Newest first.
                Assert.Equal(new[] { "Audit", "Billing", "Orders" }, logs.LogList.Logs.Select(l => l.Service));
                Assert.Empty(logs.ConditionList.CustomConditions);

                logs.AddSearchCondition(Nightly());
                // The condition list fills only from a getLogsAndSearchConditions answered after
                // saved was set, which the two drains wait for.
                server.Drain();
                server.Drain();

                XElement sent = server.Commands("execLogManager/addSearchCondition").Single().Element("condition");
                Assert.Equal("nightly", (string)sent.Attribute("name"));
                // The sent condition carries the Nightly period number 3.
                Assert.Equal("3", (string)sent.Element("time").Attribute("number"));
                SearchConditionItem nightly = Assert.Single(logs.ConditionList.CustomConditions);
                Assert.True(nightly.IsSelected);

                logs.SelectedConditionChanged(nightly);
                // Nightly matched ids 1 and 3 (Orders, Audit), and read '1,' leaves only Audit
                // unread.
                Assert.Equal(new[] { "Audit", "Orders" }, logs.LogList.Logs.Select(l => l.Service));
                Assert.Equal(new[] { true, false }, logs.LogList.Logs.Select(l => l.IsUnread));

                // Opening Audit, id 3, posts it as read; the answer's read '1,3,' becomes Read 1
                // and 3 without the empty tail.
                logs.SelectedLogChanged(logs.LogList.Logs[0]);
                server.Drain();
                XElement read = server.Commands("execLogManager/addReadId").Single().Element("read");
                Assert.Equal("3", (string)read.Attribute("id"));
                Assert.Equal(new[] { "1", "3" }, nightly.Read);

                // The default condition shows all three logs again.
                logs.SelectedConditionChanged(logs.ConditionList.DefaultConditions.Single());
                Assert.Equal(3, logs.LogList.Logs.Count);
            }
        }

        private static string Log(int id, string service)
        {
            // Start and end are 1700000000000 plus id times 1000, so a higher id starts later and
            // id 3 is the newest.
            return string.Format("<log id='{0}' service='{1}' script='main' user='alice' type='manual' hasStarted='true' start='{2}'"
                + " hasEnded='true' end='{2}' total='1000' exitStatus='0' executionStatus='SUCCEEDED' size='10'/>",
                id, service, 1700000000000L + id * 1000);
        }
    }
}
