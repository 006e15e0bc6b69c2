/*
 * Converts a StructuredTextType to the camel-case name used in server requests; any other value
 * throws ArgumentException.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.StructuredText
{
	public static class StructuredTextTypeUtil
	{
		public static string ToTypeString(this StructuredTextType type)
		{
			switch (type)
			{
			case StructuredTextType.FixedLength:
				return "fixedLength";
			case StructuredTextType.VariableLength:
				return "variableLength";
			default:
				throw new ArgumentException(string.Format("Unknown StructuredTextType: {0}", type));
			}
		}
	}
}
