// Stands in for the Silverlight runtime: System.Windows.Browser.ScriptObject, as the parts call it.
// On the desktop there is no browser and no script engine: an object's properties are kept here.
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public class ScriptObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetProperty(string name, object value)
        {
            properties[name] = value;
        }

        internal object GetProperty(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>Calls the object as a script function; the desktop has no script engine to run it.</summary>
        public object InvokeSelf(params object[] args)
        {
            throw new InvalidOperationException("No script engine hosts this application: a script function can't be called.");
        }
    }
}
