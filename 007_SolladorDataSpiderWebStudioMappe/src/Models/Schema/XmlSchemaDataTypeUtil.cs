/*
 * Converts between three spellings of a data type: XSD names with the "xsd:" prefix, the
 * XmlSchemaDataType enum, and DS names such as "BigDecimal". The static constructor fills
 * TypeTable with eleven XSD names, each mapped to a different enum value. Parse and
 * ToXsdTypeString use that table and throw on unknown values. The DS conversions are switches that
 * fall back to the string type.
 */
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
	public static class XmlSchemaDataTypeUtil
	{
		private static readonly Dictionary<string, XmlSchemaDataType> TypeTable;

		/// <summary>
		/// Keys must match exactly, including the prefix, so "xs:int" or "int" throws
		/// ArgumentException. A null xsdType throws from ContainsKey.
		/// </summary>
		public static XmlSchemaDataType Parse(string xsdType)
		{
			if (!TypeTable.ContainsKey(xsdType))
				throw new ArgumentException("unsuported xsd type. xsd type = " + xsdType);

			return TypeTable[xsdType];
		}

		/// <summary>
		/// Reverse lookup by linear scan. Since every enum value in the table appears once, the
		/// first match is the only one.
		/// </summary>
		public static string ToXsdTypeString(XmlSchemaDataType type)
		{
			foreach (var pair in TypeTable)
			{
				if (pair.Value == type)
					return pair.Key;
			}

			throw new InvalidOperationException("unsuported xsd type. xsd type = " + type);
		}

		/// <summary>
		/// "BigDecimal" gives BIG_DECIMAL and then "xsd:decimal". An unknown DS name becomes
		/// "xsd:string" through the fallback below.
		/// </summary>
		public static string ToXsdTypeString(string dsType)
		{
			return ToXsdTypeString(ToXmlSchemaDataType(dsType));
		}

		public static string ToDsTypeString(XmlSchemaDataType type)
		{
			switch (type)
			{
				case XmlSchemaDataType.BYTE:
					return "byte";
				case XmlSchemaDataType.SHORT:
					return "short";
				case XmlSchemaDataType.INT:
					return "int";
				case XmlSchemaDataType.LONG:
					return "long";
				case XmlSchemaDataType.FLOAT:
					return "float";
				case XmlSchemaDataType.DOUBLE:
					return "double";
				case XmlSchemaDataType.BIG_DECIMAL:
					return "BigDecimal";
				case XmlSchemaDataType.BOOLEAN:
					return "boolean";
				case XmlSchemaDataType.STRING:
					return "String";
				case XmlSchemaDataType.DATE:
					return "Date";
				case XmlSchemaDataType.BYTEARRAY:
					return "byte[]";
			}

			// Any enum value not listed above falls back to "String".
			return "String";
		}

		public static XmlSchemaDataType ToXmlSchemaDataType(string dsType)
		{
			switch (dsType)
			{
				case "byte":
					return XmlSchemaDataType.BYTE;
				case "short":
					return XmlSchemaDataType.SHORT;
				case "int":
					return XmlSchemaDataType.INT;
				case "long":
					return XmlSchemaDataType.LONG;
				case "float":
					return XmlSchemaDataType.FLOAT;
				case "double":
					return XmlSchemaDataType.DOUBLE;
				case "BigDecimal":
					return XmlSchemaDataType.BIG_DECIMAL;
				case "boolean":
					return XmlSchemaDataType.BOOLEAN;
				case "String":
					return XmlSchemaDataType.STRING;
				case "Date":
					return XmlSchemaDataType.DATE;
				case "byte[]":
					return XmlSchemaDataType.BYTEARRAY;
			}

			// Unknown names, and a null dsType, which matches no case, fall back to STRING.
			return XmlSchemaDataType.STRING;
		}

		/// <summary>
		/// Runs once, before the first use of the class, so TypeTable is filled before Parse or any
		/// lookup.
		/// </summary>
		static XmlSchemaDataTypeUtil()
		{
			var typeTable = new Dictionary<string, XmlSchemaDataType>();
			typeTable.Add("xsd:byte", XmlSchemaDataType.BYTE);
			typeTable.Add("xsd:short", XmlSchemaDataType.SHORT);
			typeTable.Add("xsd:int", XmlSchemaDataType.INT);
			typeTable.Add("xsd:long", XmlSchemaDataType.LONG);
			typeTable.Add("xsd:float", XmlSchemaDataType.FLOAT);
			typeTable.Add("xsd:double", XmlSchemaDataType.DOUBLE);
			typeTable.Add("xsd:decimal", XmlSchemaDataType.BIG_DECIMAL);
			typeTable.Add("xsd:boolean", XmlSchemaDataType.BOOLEAN);
			typeTable.Add("xsd:string", XmlSchemaDataType.STRING);
			typeTable.Add("xsd:date", XmlSchemaDataType.DATE);
			typeTable.Add("xsd:base64Binary", XmlSchemaDataType.BYTEARRAY);

			TypeTable = typeTable;
		}
	}
}
