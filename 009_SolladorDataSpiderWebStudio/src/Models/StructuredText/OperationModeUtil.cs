/*
 * Maps an OperationMode to the lowercase word sent in server requests; any other value throws
 * ArgumentException.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.StructuredText
{
	public static class OperationModeUtil
	{
		public static string ToOperationString(this OperationMode mode)
		{
			switch (mode)
			{
			case OperationMode.Read:
				return "read";
			case OperationMode.Write:
				return "write";
			default:
				throw new ArgumentException(string.Format("Unknown OperationMode: {0}", mode));
			}
		}
	}
}
