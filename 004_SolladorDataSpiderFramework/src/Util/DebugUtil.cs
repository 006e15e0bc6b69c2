/*
 * Extension method Log writes any object to the browser's console.log. It does this only when the
 * browser reports the product name MSIE and both console and console.log exist; in every other
 * case it does nothing.
 */
using Sollador.DataSpider.Framework.Assertion;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;

namespace Sollador.DataSpider.Framework.Util
{
    public static class DebugUtil
    {
        public static void Log(this object obj)
        {
            // The check and the call go through ThreadUtil.InvokeInMainThread, because HtmlPage is
            // used from the UI thread.
            ThreadUtil.InvokeInMainThread(
                () =>
                    {
                        if (HtmlPage.BrowserInformation.ProductName != "MSIE")
                        {
                            return;
                        }

                        HtmlWindow window = HtmlPage.Window;
                        bool attachable =
                            (bool)window.Eval("typeof(console) != 'undefined' && typeof(console.log) != 'undefined'");
                        if (attachable)
                        {
                            ScriptObject log = window.Eval("console.log") as ScriptObject;
                            if (log != null)
                                log.InvokeSelf(obj);
                        }
                    }
                );
        }
    }
}
