/*
 * Untyped view of a field: name, runtime type, value, default, text form and copying.
 */
using System;

namespace Sollador.DataSpider.Framework.DataObjects {
	public interface IField {
		event FieldValueChangedHandler FieldValueChanged;
		
		Type Type { get; }
		string Name { get; }

		object Value { get; set; }
		object DefaultValue { get; }

		string Expression { get; set; }

		IField Copy();
	}
}
