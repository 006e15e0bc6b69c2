/*
 * Immutable event data carrying one message string, set in the constructor.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	public class MessageEventArgs : EventArgs
	{
		public MessageEventArgs(string message)
		{
			this.message = message;
		}

		public string Message
		{
			get { return message; }
		}

		private readonly string message;
	}
}
