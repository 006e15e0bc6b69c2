/*
 * Tests the XML form of commands. A Request built with the fluent CreateCommand, Param, Attr and
 * Command calls must serialize as a request element with one command element per command. A
 * response string must be read into Results holding nested Params. The last test pins down when a
 * response counts as a server error: an error result needs both an exception and a stack trace.
 */
using System.Linq;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Xunit;

namespace WebStudio.Tests.Models
{
    public class CommandXmlTests
    {
        [Fact]
        public void RequestIsWrittenAsTheServersXml()
        {
            // Param adds a child to the current command and Attr sets an attribute on that param.
            // Command starts a second command in the same request, and Request returns the whole
            // request.
            Request request = Request.CreateCommand("getEntries")
                .Param("path", "/data/<a&b>").Attr("recursive", "true")
                .Command("logout")
                .Request;

            XElement root = XDocument.Parse(XmlSerializer.Serialize(request, "alice")).Root;

            Assert.Equal("request", root.Name.LocalName);
            Assert.Equal("alice", (string)root.Attribute("user"));
            XElement[] commands = root.Elements("command").ToArray();
            Assert.Equal(new[] { "getEntries", "logout" }, commands.Select(c => (string)c.Attribute("name")));
            // Each command is written with an empty status attribute.
            Assert.Equal("", (string)commands[0].Attribute("status"));
            XElement path = commands[0].Element("path");
            Assert.Equal("true", (string)path.Attribute("recursive"));
            // The param's text goes into a CDATA section, so the angle brackets and ampersand stay
            // as written and Value returns them unchanged.
            Assert.IsType<XCData>(path.FirstNode);
            Assert.Equal("/data/<a&b>", path.Value);
            // No user attribute at all for an anonymous request.
            Assert.Null(XDocument.Parse(XmlSerializer.Serialize(request, "")).Root.Attribute("user"));
        }

        [Fact]
        public void ResponseIsReadIntoResultsAndParams()
        {
            var response = new Response();
            // Deserialize fills the Response instance it is given.
            XmlSerializer.Deserialize(response,
                "<response><result name='getEntries'><parent path='/data'/>" +
                "<entry name='a.txt' type='file'><info size='12'>x</info></entry>" +
                "<entry name='b' type='dir'/></result><result/><other/></response>");

            // The unnamed result still counts as a result; the other element does not, giving two.
            Assert.Equal(2, response.Results.Length);
            Result result = response.Results[0];
            Assert.Equal("getEntries", result.Name);
            // A result with no status attribute reads as ok.
            Assert.Equal("ok", result.Status);
            Assert.Equal("/data", result.GetParam("parent")["path"]);
            Param[] entries = result.GetParams("entry");
            // GetParams returns every param of that name in document order.
            Assert.Equal(new[] { "a.txt", "b" }, entries.Select(e => e["name"]));
            Assert.Equal("12", entries[0].GetParam("info")["size"]);
            Assert.Equal("", response.Results[1].Name);
            // TryDeserialize reports unreadable input by returning false instead of throwing.
            Assert.False(XmlSerializer.TryDeserialize(new Response(), "not xml"));
        }

        [Fact]
        public void OnlyAnErrorResultWithExceptionAndStackTraceIsAServerError()
        {
            var response = new Response();
            XmlSerializer.Deserialize(response,
                "<response><result name='a' status='error'><exception message='half'/></result>" +
                "<result name='b' status='error'><exception message='Disk full' className='java.io.IOException'/>" +
                "<stackTrace>at Store.write</stackTrace></result></response>");

            // Result a lacks a stack trace, but result b is complete, so the response as a whole
            // is a server error.
            Assert.True(CommandUtil.HasServerError(response));
            Assert.False(CommandUtil.HasCommunicationError(response));
            // The error is built from the complete result b, not from the first error result.
            var error = Assert.IsType<WebStudioException>(CommandUtil.CreateServerError(response));
            Assert.Equal("Disk full", error.Message);
            Assert.Equal("java.io.IOException", error.JavaClassName);
            Assert.Equal("at Store.write", error.ServerStackTrace);

            var halfError = new Response();
            XmlSerializer.Deserialize(halfError, "<response><result name='a' status='error'><exception message='half'/></result></response>");
            Assert.False(CommandUtil.HasServerError(halfError));
            // With no complete error result there is no error to build, so null comes back.
            Assert.Null(CommandUtil.CreateServerError(halfError));
        }
    }
}
