/*
 * Tests the command layer against a real HTTP listener on the loopback address. Queued commands
 * must go one at a time in queue order, and the after-all action must run once every one of them
 * has been handled. Server and transport errors must come back in the response when the caller
 * asks for that. The constructor picks a free port, starts the listener and a serving thread, and
 * points CommandUtil.BaseAddress at it. Answer records each request under a lock, holds the first
 * reply until the test releases it, and echoes the n param back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Xunit;

namespace WebStudio.Tests.Models
{
    /// <summary>
    /// The commands go over HTTP to a server that the test runs itself on 127.0.0.1; the models'
    /// server address is pointed at it.
    /// </summary>
    [Collection("StudioServer")]
    public class CommandQueueTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Every request received, in arrival order; this list's lock also guards paths and
        /// maxInFlight.
        /// </summary>
        private readonly List<XElement> received = new List<XElement>();
        /// <summary>
        /// Each request's path, client-type header and content type, joined with spaces for one
        /// comparison.
        /// </summary>
        private readonly List<string> paths = new List<string>();
        /// <summary>
        /// Holds back the first answer so the test can queue every command while the first is still
        /// in flight; the error test sets it at once.
        /// </summary>
        private readonly ManualResetEventSlim releaseFirst = new ManualResetEventSlim(false);
        /// <summary>
        /// The runner's context, captured before the constructor clears it and put back in Dispose.
        /// </summary>
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        /// <summary>
        /// The count of requests being answered, changed with Interlocked from the answering
        /// threads; maxInFlight keeps its peak, so 1 means no two requests overlapped.
        /// </summary>
        private int inFlight;
        private int maxInFlight;

        public CommandQueueTests()
        {
            // Binding to port 0 lets the system pick a free port; the probe is stopped so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener requires each prefix to end with a slash.
            string prefix = string.Format("http://127.0.0.1:{0}/studio/", port);
            listener.Prefixes.Add(prefix);
            listener.Start();
            // A background thread does not keep the test process alive after the tests finish.
            new Thread(Serve) { IsBackground = true }.Start();
            CommandUtil.BaseAddress = prefix;
            // WebClient completes on the thread pool, not on the test runner's context.
            SynchronizationContext.SetSynchronizationContext(null);
        }

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            // Closing the listener makes the blocked GetContext throw, which ends Serve.
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext http;
                try { http = listener.GetContext(); } catch { return; }
                // Each request is answered on its own thread, so a held first request does not
                // stop others from being accepted. If the queue let them through, they would
                // arrive and raise maxInFlight.
                new Thread(() => Answer(http)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Answers each command with a result of the same name echoing its "n" param; the first
        /// answer waits until the test has queued everything. "fail" gets HTTP 500, "broken" an
        /// error result.
        /// </summary>
        private void Answer(HttpListenerContext http)
        {
            // The count is raised before anything else so an overlapping request is seen as early
            // as possible.
            int now = Interlocked.Increment(ref inFlight);
            XElement request = XDocument.Load(http.Request.InputStream).Root;
            XElement command = request.Element("command");
            bool first;
            lock (received)
            {
                maxInFlight = Math.Max(maxInFlight, now);
                received.Add(request);
                paths.Add(http.Request.Url.AbsolutePath + " " + http.Request.Headers["X-Client-Type"] + " " + http.Request.ContentType);
                first = received.Count == 1;
            }
            // The first answer waits up to ten seconds for the release, then goes on regardless.
            if (first) releaseFirst.Wait(10000);
            // The short delay widens the window in which an overlapping request would be counted.
            Thread.Sleep(20);
            string name = (string)command.Attribute("name");
            // The broken reply has both an exception and a stackTrace, the shape a server error
            // needs.
            string body = name == "broken"
                ? "<response><result name='broken' status='error'><exception message='No such service' className='x.NotFound'/><stackTrace>at x</stackTrace></result></response>"
                : new XElement("response", new XElement("result", new XAttribute("name", name),
                    new XElement("echo", new XCData(command.Element("n") == null ? "" : command.Element("n").Value)))).ToString();
            // The count drops before the response is written, so the client cannot send its next
            // queued command while this one still counts.
            Interlocked.Decrement(ref inFlight);
            http.Response.StatusCode = name == "fail" ? 500 : 200;
            // Disposing the writer flushes and closes the output stream, which completes the
            // response.
            using (var writer = new StreamWriter(http.Response.OutputStream)) writer.Write(body);
        }

        [Fact]
        public void QueuedCommandsGoOneAtATimeInOrderAndTheAfterAllActionRunsLast()
        {
            var handled = new List<string>();
            var done = new ManualResetEventSlim(false);
            for (int i = 1; i <= 3; i++)
            {
                Request request = Request.CreateCommand("c" + i).Param("n", i.ToString()).Request;
                // The last argument is the user name, which ends up in each request's user
                // attribute.
                CommandUtil.PostCommandAsync("fileManager", request, response =>
                {
                    lock (handled) handled.Add(response.Results[0].Name + "=" + response.Results[0].GetParam("echo").Text);
                }, "alice");
            }
            // Registered after the three posts, so it must run only after all three callbacks.
            CommandUtil.InvokeAfterAllCommandFinished(() =>
            {
                lock (handled) handled.Add("after");
                done.Set();
            });
            // Released only once everything is queued, so the commands had every chance to
            // overlap.
            releaseFirst.Set();

            Assert.True(done.Wait(20000));
            Assert.Equal(new[] { "c1=1", "c2=2", "c3=3", "after" }, handled);
            Assert.Equal(1, maxInFlight);
            Assert.Equal(new[] { "c1", "c2", "c3" }, received.Select(r => (string)r.Element("command").Attribute("name")));
            Assert.All(received, r => Assert.Equal("alice", (string)r.Attribute("user")));
            // Every request goes to the manager's path under the base address, with the
            // client-type header and an XML content type.
            Assert.All(paths, p => Assert.Equal("/studio/fileManager Studio for Web text/xml", p));
        }

        [Fact]
        public void ErrorsComeBackInTheResponseWhenTheCallerDoesNotWantThemThrown()
        {
            // Nothing should be held back in this test, so the first answer is released up front.
            releaseFirst.Set();
            var responses = new Response[2];
            var done = new CountdownEvent(2);
            // With the trailing false arguments, the error is handed to the callback in the
            // response, as the assertions below check.
            CommandUtil.PostCommandAsync("systemManager", Request.CreateCommand("broken").Request,
                r => { responses[0] = r; done.Signal(); }, false, false);
            // The HTTP 500 reply to fail shows up as a communication error and not as a server
            // error.
            CommandUtil.PostCommandParallel("systemManager", Request.CreateCommand("fail").Request,
                r => { responses[1] = r; done.Signal(); }, false, false);

            Assert.True(done.Wait(20000));
            Assert.True(CommandUtil.HasServerError(responses[0]));
            Assert.Equal("No such service", CommandUtil.CreateServerError(responses[0]).Message);
            Assert.True(CommandUtil.HasCommunicationError(responses[1]));
            Assert.False(CommandUtil.HasServerError(responses[1]));
            var error = Assert.IsType<WebStudioException>(CommandUtil.CreateCommunicationError(responses[1]));
            // The wrapped cause is the WebException from the failed HTTP call.
            Assert.IsType<WebException>(error.InnerException);
        }
    }
}
