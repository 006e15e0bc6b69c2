/*
 * Generic base for typed fields: stores name, default and current value, and raises
 * FieldValueChanged when the value changes; subclasses supply the text Expression form.
 */
using System;

namespace Sollador.DataSpider.Framework.DataObjects {
	public abstract class Field<TType> : IField {
		public event FieldValueChangedHandler FieldValueChanged = (a, b) => { };

		private string name;
		private TType defaultValue;
		private TType value;

		public Field(string name, TType defaultValue) {
			this.name = name;

			this.value = defaultValue;
			this.defaultValue = defaultValue;
		}

		public virtual IField Copy() {
			// A shallow clone: reference-type values are shared with the source, and the clone
			// starts without subscribers.
			var obj = (Field<TType>)MemberwiseClone();
			obj.FieldValueChanged = (a,b) => {};
			
			return obj;
		}

		public Type Type {
			get { return typeof(TType); }
		}

		public string Name {
			get { return name; }
		}

		public object Value {
			get {
				return TypedValue;
			}
			set {
				// The object is cast to TType, so a value of another type throws.
				TypedValue = (TType)value;
			}
		}

		public object DefaultValue {
			get { return defaultValue; }
		}

		public virtual TType TypedValue {
			get {
				return value;
			}
			set {
				// Equal values raise nothing; when the current value is null, any assignment, even
				// of null, raises the event.
				if(this.value == null || !this.value.Equals(value)) {
					var oldValue = TypedValue;

					this.value = value;
					NotifyFieldValueChange(oldValue, value);
				}
			}
		}

		public abstract string Expression { get; set; }

		public override string ToString() {
			return string.Format("{0}[name = {1}, value = {2}]", GetType().FullName, Name, TypedValue);
		}

		protected void NotifyFieldValueChange(TType oldValue, TType newValue) {
			FieldValueChanged(this, new FieldValueChangedEventArgs(name, oldValue, newValue));
		}
	}
}
