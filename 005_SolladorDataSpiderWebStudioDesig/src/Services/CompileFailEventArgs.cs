/*
 * Immutable event data for a failed compile, carrying a message and a detail string that are set
 * once in the constructor and exposed only through read-only properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	public class CompileFailEventArgs : EventArgs
	{
		public CompileFailEventArgs(string message, string detail)
		{
			this.message = message;
			this.detail = detail;
		}

		public string Message
		{
			get { return message; }
		}

		public string Detail
		{
			get { return detail; }
		}

		private readonly string message;
		private readonly string detail;
	}
}
