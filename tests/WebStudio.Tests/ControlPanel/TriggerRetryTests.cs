/*
 * Checks that trigger retry records fetched from the test server become display rows, and that
 * marking those rows read sends their ids and the read flag back. The class joins the StudioServer
 * collection, so xUnit runs it one at a time with the other classes that use the fake server.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.TriggerRetry;
using Sollador.DataSpider.WebStudio.Views.TriggerRetry.Models;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.ControlPanel
{
    [Collection("StudioServer")]
    public class TriggerRetryTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own server, and
        /// Dispose shuts it down afterwards.
        /// </summary>
        private readonly StudioServer server = new StudioServer();

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void SavedRunsBecomeRowsAndTheirReadMarksGoToTheServer()
        {
            StudioContext.Current = server.Login();
            // The server sends id 2 before id 1, yet the rows come back with id 1 first, so the
            // result is not kept in the server's order.
            server.Answer("triggerRetryManager/getRecord", c =>
                Record("2", "nightly", "1", "1300000000000") + Record("1", "hourly", "0", "0"));
            TriggerRetryRecordModel[] rows = StudioServer.Await<TriggerRetryRecord[]>(done => TriggerRetryManager.Instance.GetRecord(done))
                .Select(r => new TriggerRetryRecordModel(r)).ToArray();

            Assert.Equal(new[] { "hourly", "nightly" }, rows.Select(r => r.TriggerName));
            // A retry status of "0" with a date of "0" gives an empty status and no date. A status
            // of "1" gives the Java millisecond time converted by DateTimeUtil.FromJavaTime.
            Assert.True(rows[0].IsRetryStatusEmpty());
            Assert.Null(rows[0].RetryDate);
            Assert.False(rows[1].IsRetryStatusEmpty());
            Assert.Equal(DateTimeUtil.FromJavaTime(1300000000000), rows[1].RetryDate);

            StudioServer.Await(done => TriggerRetryManager.Instance.ChangeUnread(rows.Select(r => r.Id).ToArray(), TriggerRetryRecord.READ, done));
            XElement change = server.Commands("triggerRetryManager/changeUnread").Single();
            // The ids are sent in row order, 1 then 2, each in its own id element.
            Assert.Equal(new[] { "1", "2" }, change.Elements("id").Select(e => e.Value));
            Assert.Equal(TriggerRetryRecord.READ, change.Element("unread").Value);
        }

        /// <summary>
        /// Builds one record element in which only the id, trigger name, retry status and retry
        /// date vary. Every record is sent as unread.
        /// </summary>
        private static string Record(string id, string trigger, string retryStatus, string retryDate)
        {
            return "<record><id>" + id + "</id><moduleName>file</moduleName><triggerName>" + trigger + "</triggerName>" +
                   "<triggerType>file</triggerType><executionRequestDate>1290000000000</executionRequestDate><saveReason>busy</saveReason>" +
                   "<exitStatus>0</exitStatus><executionId>exec-" + id + "</executionId><retryDate>" + retryDate + "</retryDate>" +
                   "<retryStatusString>s</retryStatusString><retryStatusValue>" + retryStatus + "</retryStatusValue><unread>1</unread></record>";
        }
    }
}
