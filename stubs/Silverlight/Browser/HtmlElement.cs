// Stands in for the Silverlight runtime: System.Windows.Browser.HtmlElement, as the parts call it.
// An element of the desktop's in-memory page (see HtmlDocument).
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public sealed class HtmlElement : ScriptObject
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<HtmlElement> children = new List<HtmlElement>();

        internal HtmlElement(string tagName)
        {
            TagName = tagName.ToLowerInvariant();
        }

        internal string TagName { get; private set; }

        internal HtmlElement Parent { get; private set; }

        public string Id
        {
            get { return GetAttribute("id"); }
            set { SetAttribute("id", value); }
        }

        internal IList<HtmlElement> Children
        {
            get { return children; }
        }

        public void SetAttribute(string name, string value)
        {
            attributes[name] = value;
        }

        internal string GetAttribute(string name)
        {
            string value;
            return attributes.TryGetValue(name, out value) ? value : null;
        }

        public void AppendChild(HtmlElement element)
        {
            if (element.Parent != null)
                element.Parent.RemoveChild(element);
            children.Add(element);
            element.Parent = this;
        }

        public void RemoveChild(HtmlElement element)
        {
            if (children.Remove(element))
                element.Parent = null;
        }

        /// <summary>The plug-in element takes the focus by activating the application's main window.</summary>
        public void Focus()
        {
            // Every element but the plug-in returns here and takes no focus. Silverlight's
            // HtmlElement.Focus, by contrast, gives the focus to that element of the host page.
            if (this != HtmlPage.Plugin)
                return;
            Application application = Application.Current;
            if (application != null && application.MainWindow != null)
                application.MainWindow.Activate();
        }

        internal IEnumerable<HtmlElement> Descendants()
        {
            foreach (HtmlElement child in children)
            {
                yield return child;
                foreach (HtmlElement descendant in child.Descendants())
                    yield return descendant;
            }
        }

        /// <summary>A field's value: its "value" property where script set one, else its attribute.</summary>
        internal string Value
        {
            get { return (GetProperty("value") as string) ?? GetAttribute("value") ?? ""; }
        }
    }
}
