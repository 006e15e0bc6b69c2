/*
 * Carries an old value, a new value and a string key as an event payload; all three are set once
 * by the constructor and are exposed only through read-only properties.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class BoundSchemaUpdatedEventArgs : EventArgs
    {
        private object oldValue;

        private object newValue;

        private string key;

        public BoundSchemaUpdatedEventArgs(object oldValue, object newValue, string key)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
            this.key = key;
        }

        public object OldValue { get { return this.oldValue; } }

        public object NewValue { get { return this.newValue; } }

        public string Key { get { return this.key; } }
    }
}
