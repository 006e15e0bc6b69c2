/*
 * Immutable event data carrying the id of a starting script, set in the constructor.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	public class ScriptStartEventArgs : EventArgs
	{
		public ScriptStartEventArgs(string scriptId)
		{
			this.scriptId = scriptId;
		}

		public string ScriptId
		{
			get { return scriptId; }
		}

		private readonly string scriptId;
	}
}
