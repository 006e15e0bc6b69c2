/*
 * Drives ScriptExecutionService against the test server, using a script whose loop component flows
 * to a break component and has a breakpoint. Each test queues batches of server events, which the
 * server hands out one batch per getExecutionEvents call. The test then starts a run and blocks on
 * the service event that ends or pauses it. The checks cover the start command, the order of the
 * raised events, resuming from a breakpoint, a compile failure, and a run the server refuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Services;
using Sollador.DataSpider.WebStudio.Designer.Services;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.Designer
{
    [Collection("StudioServer")]
    public class ScriptExecutionTests : IDisposable
    {
        private readonly StudioServer server = new StudioServer();
        /// <summary>
        /// Holds batches of serialized event elements, one batch per fetch. It is shared between
        /// the test thread and the server's answer handler, so every access takes its lock.
        /// </summary>
        private readonly Queue<string> events = new Queue<string>();
        private readonly ScriptExecutionService service;
        private readonly ScriptContent script;
        private readonly ComponentModel loop;
        private readonly ComponentModel stop;

        /// <summary>
        /// The project counts as saved into the server's cache already.
        /// </summary>
        public class SavedWorkspace : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name != "UpdateServerCacheAsync") throw new NotSupportedException(method.Name);
                ((Action)args[1])();
                return null;
            }
        }

        public ScriptExecutionTests()
        {
            // The service under test is built anew here with the proxy workspace, not taken from
            // the context's registered services.
            var context = DesignerFixture.NewContext(server);
            script = DesignerFixture.NewScript(context);
            loop = DesignerFixture.Add(script, "ConditionalLoopComponent.simple", "loop");
            stop = DesignerFixture.Add(script, "BreakComponent", "stop");
            script.AddProcessFlow(loop, stop);
            loop.Breakpoint = true;
            // Each fetch of the run's events gets the next answer, or none.
            server.Answer("designerService/getExecutionEvents", c => { lock (events) return events.Count > 0 ? events.Dequeue() : ""; });
            service = new ScriptExecutionService(context, DispatchProxy.Create<IWorkspaceService, SavedWorkspace>(), context.GetService<IContextService>());
        }

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// Joins several events into one batch, so that a single fetch delivers all of them
        /// together.
        /// </summary>
        private void Answer(params string[] eventsOfOneFetch)
        {
            lock (events) events.Enqueue(string.Concat(eventsOfOneFetch));
        }

        /// <summary>
        /// Takes the child elements as name and text pairs, so the arguments after the type must
        /// come in pairs.
        /// </summary>
        private static string Event(string type, params string[] namesAndTexts)
        {
            var e = new XElement("event", new XAttribute("type", type));
            for (int i = 0; i < namesAndTexts.Length; i += 2)
                e.Add(new XElement(namesAndTexts[i], namesAndTexts[i + 1]));
            return e.ToString();
        }

        [Fact]
        public void ADebugRunStartsWithTheScriptsCommandAndRaisesTheServersEvents()
        {
            // Each handler appends a line of text, so the whole order of raised events can be
            // compared at the end.
            var seen = new List<string>();
            var ended = new ManualResetEventSlim(false);
            ExecutionEndEventArgs end = null;
            service.MessageReset += (s, e) => seen.Add("reset");
            service.ExecutionStarted += (s, e) => seen.Add("start " + e.ExecutionId + " " + e.IsDebugMode + " " + (e.ScriptModel == script.ScriptModel));
            service.ComponentStarted += (s, e) => seen.Add("component " + e.ComponentId + " " + e.Timestamp);
            service.ComponentEnded += (s, e) => seen.Add("component end " + e.ComponentId + " " + e.FailureInfo.Message);
            service.VariableSet += (s, e) => seen.Add("variable " + e.VariableId + "=" + e.VariableValue);
            service.WarnMessageReceived += (s, e) => seen.Add("warn " + e.Message);
            service.ExecutionEnded += (s, e) => { end = e; seen.Add("end " + service.IsExecuting()); ended.Set(); };
            // Going by the expected list below, type 0 starts the run with its execution id, 3
            // starts a component, 102 sets a variable, 1002 warns, 4 ends a component with its
            // failure, and 7 ends the run with its exit status. The first two events arrive in the
            // first fetch and the rest in the second.
            Answer(Event("0", "executionId", "x7", "timestamp", "100"), Event("3", "componentId", stop.ID, "timestamp", "120"));
            Answer(Event("102", "variableId", "v1", "value", "3"), Event("1002", "message", "slow"),
                "<event type='4'><componentId>" + stop.ID + "</componentId><timestamp>130</timestamp><failure messageCode='E1' message='broke'>trace</failure></event>",
                Event("7", "timestamp", "140", "exitStatus", "-10101"));

            service.ExecuteScript(script.ScriptModel, true);

            // The 20 second wait bounds the test in case ExecutionEnded is never raised.
            Assert.True(ended.Wait(20000));
            // The start command carries the script's repository path and id, the debug flag, and
            // one breakpoint element per component with a breakpoint, here only the loop. It also
            // carries a requestId that the event fetches repeat.
            XElement start = server.Commands("designerService/executeScript").Single();
            Assert.Equal("/repo/p1", (string)start.Element("script").Attribute("repositoryPath"));
            Assert.Equal(script.ScriptModel.ID, (string)start.Element("script").Attribute("id"));
            Assert.Equal("True", start.Element("debugMode").Value);
            Assert.Equal(new[] { loop.ID }, start.Elements("breakpoint").Select(b => (string)b.Attribute("componentId")));
            Assert.Equal(start.Element("requestId").Value, server.Commands("designerService/getExecutionEvents").First().Element("requestId").Value);
            // "end False" shows that IsExecuting is already false while ExecutionEnded is raised.
            // The type 4 failure reaches ComponentEnded only, so the end result has no FailureInfo
            // and keeps the exit status -10101.
            Assert.Equal(new[] { "reset", "start x7 True True", "component " + stop.ID + " 120", "variable v1=3", "warn slow",
                                 "component end " + stop.ID + " broke", "end False" }, seen);
            Assert.Equal(-10101, end.Result.ExitStatus);
            Assert.Null(end.Result.FailureInfo);
            Assert.Equal(140, end.Timestamp);
        }

        [Fact]
        public void APausedDebugRunGoesOnWhenDebuggedAgainAndEndsOnACompileError()
        {
            var contextService = script.DesignerContext.GetService<IContextService>();
            var paused = new ManualResetEventSlim(false);
            var failed = new ManualResetEventSlim(false);
            CompileFailEventArgs failure = null;
            service.Breakpoint += (s, e) => paused.Set();
            service.CompileFailed += (s, e) => { failure = e; failed.Set(); };
            // An event of type 100000 naming the loop and the script pauses the run. The service
            // raises Breakpoint, reports that it is stopping, and the context service records the
            // script being debugged.
            Answer(Event("100000", "componentId", loop.ID, "scriptId", script.ScriptModel.ID));

            service.ExecuteScript(script.ScriptModel, true);
            Assert.True(paused.Wait(20000));
            Assert.True(service.IsStoppingAtBreakpoint);
            Assert.Same(script, contextService.DebuggingScript);
            // Executing the paused script again resumes it: a resumeScript with the run's
            // requestId is sent, and the Single check below shows no second executeScript. The
            // compile failure is queued only after resuming, then ends the run and clears the
            // debug state.
            service.ExecuteScript(script.ScriptModel, true);
            Answer(Event("5000", "message", "no such variable", "detail", "line 3"));

            Assert.True(failed.Wait(20000));
            Assert.Equal("no such variable", failure.Message);
            Assert.Equal("line 3", failure.Detail);
            Assert.False(service.IsExecuting());
            Assert.False(service.IsStoppingAtBreakpoint);
            Assert.Null(contextService.DebuggingScript);
            string id = server.Commands("designerService/executeScript").Single().Element("requestId").Value;
            Assert.Equal(id, server.Commands("designerService/resumeScript").Single().Element("requestId").Value);
        }

        [Fact]
        public void ARunTheServerRefusesEndsAsAnUnexpectedError()
        {
            // The server answers the start with an error, and ExecutionEnded is still raised with
            // StatusUnexpectedError. The failure detail is "at " followed by the error's second
            // value, and no events are ever fetched.
            server.Answer("designerService/executeScript", c => StudioServer.Error("Script is locked", "x.Locked"));
            var ended = new ManualResetEventSlim(false);
            ExecutionEndEventArgs end = null;
            service.ExecutionEnded += (s, e) => { end = e; ended.Set(); };

            service.ExecuteScript(script.ScriptModel, false);

            Assert.True(ended.Wait(20000));
            Assert.Equal(ScriptRunResult.StatusUnexpectedError, end.Result.ExitStatus);
            Assert.Equal("Script is locked", end.Result.FailureInfo.Message);
            Assert.Equal("at x.Locked", end.Result.FailureInfo.Detail);
            Assert.False(service.IsExecuting());
            Assert.Empty(server.Commands("designerService/getExecutionEvents"));
            // The run is not in debug mode, so no breakpoint is sent even though the loop has one.
            Assert.Empty(server.Commands("designerService/executeScript").Single().Elements("breakpoint"));
        }
    }
}
