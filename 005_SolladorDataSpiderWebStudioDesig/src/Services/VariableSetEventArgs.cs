/*
 * Immutable event data for a variable assignment, pairing the variable id with its new value as a
 * string, both fixed at construction.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	public class VariableSetEventArgs : EventArgs
	{
		public VariableSetEventArgs(string variableId, string variableValue)
		{
			this.variableId = variableId;
			this.variableValue = variableValue;
		}

		public string VariableId
		{
			get { return variableId; }
		}

		public string VariableValue
		{
			get { return variableValue; }
		}

		private readonly string variableId;
		private readonly string variableValue;
	}
}
