/*
 * Carries the Visibility values from before and after a change, both fixed at construction and
 * read-only afterwards, so a handler can compare the two.
 */
using System;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor
{
	/// <summary>
	/// <see cref="VisibilityEventArgs"/>
	/// </summary>
	public class VisibilityEventArgs : EventArgs
	{
		private readonly Visibility oldValue;
		private readonly Visibility newValue;

		/// <summary>
		/// <see cref="VisibilityEventArgs"/>
		/// </summary>
		public VisibilityEventArgs(Visibility oldValue, Visibility newValue)
		{
			this.oldValue = oldValue;
			this.newValue = newValue;
		}

		public Visibility OldValue
		{
			get { return this.oldValue; }
		}

		public Visibility NewValue
		{
			get { return this.newValue; }
		}
	}
}
