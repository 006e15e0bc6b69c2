/*
 * Immutable record of a field change: the field's name and its values before and after, passed to
 * FieldValueChanged handlers.
 */
using System;

namespace Sollador.DataSpider.Framework.DataObjects {
	public class FieldValueChangedEventArgs : EventArgs {
		private readonly string name;
		private readonly object oldValue;
		private readonly object newValue;

		public FieldValueChangedEventArgs(string name, object oldValue, object newValue) {
			this.name = name;
			this.oldValue = oldValue;
			this.newValue = newValue;
		}

		public string Name {
			get { return name; }
		}

		public object OldValue {
			get { return oldValue; }
		}

		public object NewValue {
			get { return newValue; }
		}
	}
}
