/*
 * Tests converting execution-log search conditions to the Param sent to the server and back.
 * ToConditionParam writes each set sub-condition as a child element with attributes. Lists become
 * comma-terminated strings and date ranges become millisecond values. ToSearchCondition reads the
 * same shape plus the read and matched id lists the server adds, and sub-conditions that were
 * never set are written as no element and read back as null.
 */
using System;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.ExecLog;
using Xunit;

namespace WebStudio.Tests.Models
{
    public class ExecLogConditionTests
    {
        [Fact]
        public void SearchConditionIsWrittenAsXmlAndReadBack()
        {
            // Create with a name followed by ToCondition gives an empty condition carrying that
            // name.
            SearchCondition condition = SearchCondition.Create("nightly").ToCondition();
            condition.TimeCondition = new TimeCondition(TimeConditionType.Period) { Number = 3, Unit = TimeUnit.Week };
            condition.ResultCondition = new ResultCondition { ExitStatus = 2 };
            condition.ResultCondition.AddType(ResultType.Failed);
            condition.ResultCondition.AddType(ResultType.Running);
            condition.ExecutorCondition = new ExecutorCondition(new[] { "alice", "bob" });
            condition.ServiceNameCondition = new ServiceNameCondition("Orders", "import");

            Param param = ExecLogManagerUtil.ToConditionParam(condition);
            XElement xml = XElement.Parse(XmlSerializer.Serialize(param));

            Assert.Equal("nightly", (string)xml.Attribute("name"));
            Assert.Equal("Period", (string)xml.Element("time").Attribute("type"));
            Assert.Equal("3", (string)xml.Element("time").Attribute("number"));
            // The unit is written as its number, 2 for Week.
            Assert.Equal("2", (string)xml.Element("time").Attribute("unit"));
            // Every list item is followed by a comma, so Failed and Running give 1,2, with the
            // trailing comma.
            Assert.Equal("1,2,", (string)xml.Element("result").Attribute("types"));
            Assert.Equal("2", (string)xml.Element("result").Attribute("exitStatus"));
            Assert.Equal("alice,bob,", (string)xml.Element("executor").Attribute("users"));
            // Only the script name is checked in the XML; the service name is checked after the
            // read back.
            Assert.Equal("import", (string)xml.Element("service").Attribute("script"));
            // No ExecIDCondition was set, so no execId element is written.
            Assert.Null(xml.Element("execId"));

            // The server answers with the same shape plus the ids read and matched.
            param.Attr("read", "7,8,").Attr("matched", "7,8,9");
            SearchCondition back = ExecLogManagerUtil.ToSearchCondition(param);
            Assert.Equal(new[] { "7", "8" }, back.Read);
            Assert.Equal(new[] { "7", "8", "9" }, back.Matched);
            Assert.Equal(TimeUnit.Week, back.TimeCondition.Unit);
            Assert.Equal(new[] { ResultType.Failed, ResultType.Running }, back.ResultCondition.Types);
            Assert.Equal(new[] { "alice", "bob" }, back.ExecutorCondition.Users);
            Assert.Equal("Orders", back.ServiceNameCondition.ServiceName);
            Assert.Null(back.ExecIDCondition);
        }

        [Fact]
        public void DateRangesTravelAsJavaTimesAndAbsentPartsStayAbsent()
        {
            var from = new DateTime(2024, 3, 1, 8, 0, 0);
            var to = new DateTime(2024, 3, 2, 8, 0, 0);
            SearchCondition condition = SearchCondition.Create("march").ToCondition();
            condition.TimeCondition = new TimeCondition(TimeConditionType.DateTime) { FromDateTime = from, ToDateTime = to };
            condition.ExecIDCondition = new ExecIDCondition("42");

            // An empty read attribute is added so Read comes back as an empty array rather than
            // null.
            Param param = ExecLogManagerUtil.ToConditionParam(condition).Attr("read", "");
            // Only the difference is compared: two times one day apart give 86,400,000
            // milliseconds whatever epoch and offset the conversion uses.
            Assert.Equal((long)(to - from).TotalMilliseconds,
                long.Parse(param.GetParam("time")["to"]) - long.Parse(param.GetParam("time")["from"]));

            SearchCondition back = ExecLogManagerUtil.ToSearchCondition(param);
            Assert.Equal(from, back.TimeCondition.FromDateTime);
            Assert.Equal(to, back.TimeCondition.ToDateTime);
            Assert.Equal("42", back.ExecIDCondition.ID);
            // An empty read attribute gives an empty array, while the matched attribute, never
            // added, gives null.
            Assert.Empty(back.Read);
            Assert.Null(back.Matched);
            Assert.Null(back.ResultCondition);
        }
    }
}
