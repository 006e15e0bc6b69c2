using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Xunit;

namespace WebStudio.Tests.Models
{
    /// <summary>
    /// The tests that talk to a server share CommandUtil.BaseAddress and the one command queue, so
    /// they run one class at a time.
    /// </summary>
    [CollectionDefinition("StudioServer")]
    public class StudioServerCollection
    {
    }

    /// <summary>
    /// A studio server on 127.0.0.1 for the tests: answers each command from a table keyed
    /// "service/command" (the inner XML of its result), keeps POSTed resources for later GETs, and
    /// records every command it got. It answers what a session's start asks, so a login and a
    /// StudioContext can be made against it.
    /// </summary>
    public sealed class StudioServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Func<XElement, string>> answers = new Dictionary<string, Func<XElement, string>>();
        private readonly Dictionary<string, string> resources = new Dictionary<string, string>();
        private readonly List<KeyValuePair<string, XElement>> received = new List<KeyValuePair<string, XElement>>();
        private readonly SynchronizationContext context = SynchronizationContext.Current;

        public StudioServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = string.Format("http://127.0.0.1:{0}/studio/", port);
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            CommandUtil.BaseAddress = prefix;
            // WebClient completes on the thread pool, not on the test runner's context.
            SynchronizationContext.SetSynchronizationContext(null);

            Answer("loginManager/login", c => "<user name='alice' root='false' umask='18' primaryGroup='dev' desc='Alice' groupsInCharge='' groups='dev,,ops'/>");
            Answer("loginManager/logout", c => "");
            Answer("projectManager/getProjectList", c => "");
            Answer("amazonSQSServiceLauncherManager/isLicensed", c => "<isLicensed>false</isLicensed>");
            Answer("webStudioConfigManager/getConfig", c => "<webStudioConfig><controlPanelTools><controlPanelTool name='calendar'/></controlPanelTools></webStudioConfig>");
            Answer("systemManager/getCharsetInfo", c => "<charset name='UTF-8' default='true'/>");
            Answer("systemManager/isTeamDevelopmentEnabled", c => "<isEnabled>true</isEnabled>");
            Answer("systemManager/isShowPspScriptEnabled", c => "<isEnabled>false</isEnabled>");
            Answer("databaseManager/isRepositoryAvailable", c => "<isAvailable>true</isAvailable>");
            Answer("triggerManager/getTriggerInfos", c => "<triggerInfo moduleName='file' isLicensed='true'/>");
            Answer("globalResourceManager/getCategories", c => "<categories/>");
        }

        /// <summary>
        /// Sets the inner XML of the result for one command; null from the function makes the
        /// server answer HTTP 500.
        /// </summary>
        public void Answer(string key, Func<XElement, string> answer)
        {
            lock (answers) answers[key] = answer;
        }

        /// <summary>
        /// An error result as the server writes one: exception and stack trace.
        /// </summary>
        public static string Error(string message, string className)
        {
            return "!error<exception message='" + message + "' className='" + className + "'/><stackTrace>at " + className + "</stackTrace>";
        }

        public XElement[] Commands(string key)
        {
            lock (received) return received.Where(r => r.Key == key).Select(r => r.Value).ToArray();
        }

        public string Resource(string path)
        {
            lock (resources) return resources.TryGetValue(path, out var body) ? body : null;
        }

        /// <summary>
        /// Logs in as the program does and builds the session's StudioContext once every start
        /// step has reported back.
        /// </summary>
        public StudioContext Login()
        {
            DSUser user = null;
            var loggedIn = new ManualResetEventSlim(false);
            LoginManager.Instance.Login("alice", "secret", "en", (result, u) => { user = u; loggedIn.Set(); });
            Assert.True(loggedIn.Wait(20000));
            Assert.NotNull(user);

            Exception failure = new TimeoutException();
            var started = new ManualResetEventSlim(false);
            var studioContext = new StudioContext(null, user, ex => { failure = ex; started.Set(); });
            Assert.True(started.Wait(20000));
            Assert.Null(failure);
            return studioContext;
        }

        /// <summary>
        /// Starts a call and waits for its callback.
        /// </summary>
        public static T Await<T>(Action<Action<T>> call)
        {
            T value = default(T);
            var done = new ManualResetEventSlim(false);
            call(v => { value = v; done.Set(); });
            Assert.True(done.Wait(20000));
            return value;
        }

        public static void Await(Action<Action> call)
        {
            Await<bool>(done => call(() => done(true)));
        }

        /// <summary>
        /// Waits until every queued command has been answered and handled.
        /// </summary>
        public void Drain()
        {
            var done = new ManualResetEventSlim(false);
            CommandUtil.InvokeAfterAllCommandFinished(done.Set);
            Assert.True(done.Wait(20000));
        }

        public void Dispose()
        {
            try { Drain(); }
            finally
            {
                StudioContext.Current = null;
                SynchronizationContext.SetSynchronizationContext(context);
                listener.Close();
            }
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext http;
                try { http = listener.GetContext(); } catch { return; }
                new Thread(() => Reply(http)) { IsBackground = true }.Start();
            }
        }

        private void Reply(HttpListenerContext http)
        {
            string path = Uri.UnescapeDataString(http.Request.RawUrl.Substring("/studio/".Length));
            string body;
            using (var reader = new StreamReader(http.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            int status = 200;
            string answer;
            if (path.Contains("/"))
            {
                // A resource: what a POST leaves, a GET gets back.
                lock (resources)
                {
                    if (http.Request.HttpMethod == "POST")
                    {
                        resources[path] = body;
                        answer = "<response/>";
                    }
                    else if (!resources.TryGetValue(path, out answer))
                    {
                        status = 404;
                        answer = "";
                    }
                }
            }
            else
            {
                var results = new StringBuilder("<response>");
                foreach (XElement command in XDocument.Parse(body).Root.Elements("command"))
                {
                    string key = path + "/" + (string)command.Attribute("name");
                    lock (received) received.Add(new KeyValuePair<string, XElement>(key, command));
                    Func<XElement, string> answerer;
                    lock (answers) answers.TryGetValue(key, out answerer);
                    string inner = answerer == null ? "" : answerer(command);
                    if (inner == null)
                    {
                        status = 500;
                        break;
                    }
                    bool error = inner.StartsWith("!error");
                    results.AppendFormat("<result name='{0}'{1}>{2}</result>", command.Attribute("name").Value,
                        error ? " status='error'" : "", error ? inner.Substring(6) : inner);
                }
                answer = results.Append("</response>").ToString();
            }
            http.Response.StatusCode = status;
            using (var writer = new StreamWriter(http.Response.OutputStream)) writer.Write(answer);
        }
    }
}
