/*
 * Extends the field-change arguments with the list change's kind and index. ListField passes null
 * as the old value for adds and removes and the affected entry as the new value, even for a
 * removal.
 */
using System;

namespace Sollador.DataSpider.Framework.DataObjects
{
    public class ListFieldValueChangedEventArgs : FieldValueChangedEventArgs
    {
        public ListFieldValueChangedEventArgs(string name, ListFieldValueChangedEventType type, int index, object oldValue, object newValue)
            : base(name, oldValue, newValue)
        {
			this.type = type;
            this.index = index;
        }

        public ListFieldValueChangedEventType Type
        {
            get { return this.type; }
        }

        public int Index
        {
            get { return this.index; }
        }

		private ListFieldValueChangedEventType type;
        private int index;
    }
}
