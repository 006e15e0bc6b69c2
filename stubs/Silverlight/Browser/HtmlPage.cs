// Stands in for the Silverlight runtime: System.Windows.Browser.HtmlPage, as the parts call it.
namespace System.Windows.Browser
{
    /// <summary>The page that hosts the application; on the desktop, an in-memory page (see HtmlDocument).</summary>
    public static class HtmlPage
    {
        private static readonly HtmlWindow window = new HtmlWindow();
        private static readonly HtmlDocument document = new HtmlDocument();
        private static readonly HtmlElement plugin = new HtmlElement("object");
        private static readonly BrowserInformation browserInformation = new BrowserInformation();

        public static HtmlWindow Window
        {
            get { return window; }
        }

        public static HtmlDocument Document
        {
            get { return document; }
        }

        public static HtmlElement Plugin
        {
            get { return plugin; }
        }

        public static BrowserInformation BrowserInformation
        {
            get { return browserInformation; }
        }
    }
}
