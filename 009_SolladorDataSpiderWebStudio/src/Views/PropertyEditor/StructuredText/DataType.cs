/*
 * Type-safe set of data types. Each instance pairs a stored value string with a display string
 * taken from resources. Types lists all six in declaration order, and VariableLengthTypes leaves
 * out the zoned and packed decimal types. FromValue matches on the stored value first and then on
 * the display string, so text saved either way maps back to the same instance; any string that
 * matches neither throws ArgumentException. The private constructor means only the static
 * instances exist, so reference comparison identifies a type.
 */
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
	/// <summary>
	/// type-safe enum.
	/// Add new type as static field of this class.
	/// </summary>
	public class DataType
	{
		public static readonly DataType String = new DataType("string", StructuredTextStrings.DataTypeString);
		public static readonly DataType Numeric = new DataType("numeric", StructuredTextStrings.DataTypeNumeric);
		public static readonly DataType Date = new DataType("date", StructuredTextStrings.DataTypeDate);
		public static readonly DataType Tag = new DataType("tag", StructuredTextStrings.DataTypeTag);
		public static readonly DataType ZoneDecimal = new DataType("zoned", StructuredTextStrings.DataTypeNumericZoned);
		public static readonly DataType PackedDecimal = new DataType("packed", StructuredTextStrings.DataTypeNumericPacked);

		// declare types here.
		public static IEnumerable<DataType> Types
		{
			// Both lookups iterate only this list, so a new type must be yielded here as well as
			// declared above to be found.
			get
			{
				yield return String;
				yield return Numeric;
				yield return Date;
				yield return Tag;
				yield return ZoneDecimal;
				yield return PackedDecimal;
			}
		}

		/// <summary>
		/// name-based type list.
		/// Fix-length types: PackedDecimal and ZoneDecimal are excluted from this list.
		/// </summary>
		public static IEnumerable<DataType> VariableLengthTypes
		{
			// Only these four types are listed here; ZoneDecimal and PackedDecimal are left out.
			get
			{
				yield return String;
				yield return Numeric;
				yield return Date;
				yield return Tag;
			}
		}

		/// <summary>
		/// The stored identifier, e.g. "zoned" for ZoneDecimal.
		/// </summary>
		private readonly string value;
		private readonly string displayString;

		private DataType(string value, string displayString)
		{
			this.value = value;
			this.displayString = displayString;
		}

		public string Value
		{
			get { return value; }
		}

		public string DisplayString
		{
			get { return displayString; }
		}

		/// <summary>
		/// E.g. FromValue("packed") returns PackedDecimal on the first pass; a string that matches
		/// no value is tried again as a display string.
		/// </summary>
		public static DataType FromValue(string value)
		{
			foreach (var type in Types)
			{
				if (type.Value == value)
				{
					return type;
				}
			}

			// fallback
			return FromDisplayString(value);
		}

		/// <summary>
		/// Matching uses exact ordinal equality, so a difference only in case or whitespace ends in
		/// the exception.
		/// </summary>
		private static DataType FromDisplayString(string displayString)
		{
			foreach (var type in Types)
			{
				if (type.DisplayString == displayString)
				{
					return type;
				}
			}

			throw new System.ArgumentException(string.Format("unknown displayString: {0}", displayString));
		}
	}
}
