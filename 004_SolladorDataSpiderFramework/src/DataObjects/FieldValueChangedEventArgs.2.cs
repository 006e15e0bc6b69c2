using System;

namespace Sollador.DataSpider.Framework.DataObjects
{
    /// <summary>
    /// Values are stored as object so one history type can undo fields of any type.
    /// </summary>
    public class FieldValueChangedEventArgs : EventArgs
    {
        public string Name
        {
            get { return this.name; }
        }
        public object OldValue
        {
            get { return this.oldValue; }
        }
        public object NewValue
        {
            get { return this.newValue; }
        }

        /// <summary>
        /// Old and new values are kept as given; for list fields the caller passes a separate
        /// snapshot as the old value.
        /// </summary>
        public FieldValueChangedEventArgs(string name, object oldValue, object newValue)
        {
            this.name = name;
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        private readonly string name;
        private readonly object oldValue;
        private readonly object newValue;
    }
}
