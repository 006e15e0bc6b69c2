// Stands in for the Silverlight runtime: System.Windows.Browser.HtmlDocument, as the parts call it.
// The desktop has no host page: the document is an in-memory page whose forms post over HTTP.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace System.Windows.Browser
{
    public sealed class HtmlDocument : ScriptObject
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly HtmlElement body = new HtmlElement("body");

        internal HtmlDocument()
        {
        }

        public HtmlElement Body
        {
            get { return body; }
        }

        public HtmlElement CreateElement(string tagName)
        {
            return new HtmlElement(tagName);
        }

        public HtmlElement GetElementById(string id)
        {
            return body.Descendants().FirstOrDefault(e => e.Id == id);
        }

        /// <summary>
        /// Submits the page's first form. Submitting a page without a form reloads it, as the browser
        /// did: the program starts again with the same start arguments and this one ends.
        /// </summary>
        public void Submit()
        {
            HtmlElement form = body.Descendants().FirstOrDefault(e => e.TagName == "form");
            if (form != null)
                Post(form);
            else
                Reload();
        }

        private static void Reload()
        {
            var start = new ProcessStartInfo(Environment.ProcessPath);
            // Started as `dotnet program.dll`, the host needs the program's path before the arguments.
            bool hosted = Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet";
            foreach (string argument in Environment.GetCommandLineArgs().Skip(hosted ? 0 : 1))
                start.ArgumentList.Add(argument);
            Process.Start(start);
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Sends the form's named fields (input, textarea, select) to its action address, url-encoded,
        /// by its method (POST unless it says GET).
        /// </summary>
        private static void Post(HtmlElement form)
        {
            var fields = form.Descendants()
                .Where(e => (e.TagName == "input" || e.TagName == "textarea" || e.TagName == "select") && !string.IsNullOrEmpty(e.GetAttribute("name")))
                .Select(e => new KeyValuePair<string, string>(e.GetAttribute("name"), e.Value))
                .ToList();
            string action = form.GetAttribute("action");
            if (string.IsNullOrEmpty(action))
                throw new InvalidOperationException("The form has no action address to submit to.");
            var content = new FormUrlEncodedContent(fields);
            if (string.Equals(form.GetAttribute("method"), "get", StringComparison.OrdinalIgnoreCase))
            {
                string query = content.ReadAsStringAsync().Result;
                client.GetAsync(action + (action.Contains("?") ? "&" : "?") + query);
            }
            else
            {
                client.PostAsync(action, content);
            }
        }
    }
}
