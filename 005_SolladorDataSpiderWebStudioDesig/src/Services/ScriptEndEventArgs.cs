/*
 * Immutable event data carrying a script's integer return value, set in the constructor.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	public class ScriptEndEventArgs : EventArgs
	{
		public ScriptEndEventArgs(int returnValue)
		{
			this.returnValue = returnValue;
		}

		public int ReturnValue
		{
			get { return returnValue; }
		}

		private readonly int returnValue;
	}
}
