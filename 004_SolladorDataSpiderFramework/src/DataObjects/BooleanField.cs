/*
 * Holds a bool field whose text form is exactly "true" or "false".
 */
using System;

namespace Sollador.DataSpider.Framework.DataObjects {
	public class BooleanField : Field<bool> {
		public BooleanField(string name, bool defaultValue) : base(name, defaultValue) {
		}

		public override string Expression {
			get { return TypedValue ? "true" : "false"; }
			set {
				// Parsing ignores case, so "TRUE" sets true; any other text, including empty,
				// throws.
				switch (value.ToLower()) {
					case "true":
						TypedValue = true;
						break;
					case "false":
						TypedValue = false;
						break;
					default:
						throw new ArgumentException(value + " is not boolean value");
				}
			}
		}
	}
}
