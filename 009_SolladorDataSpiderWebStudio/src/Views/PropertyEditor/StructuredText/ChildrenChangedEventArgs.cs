/*
 * Immutable event data that carries a ChildrenChangedAction, fixed at construction, describing how
 * a set of children changed.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
	public class ChildrenChangedEventArgs : EventArgs
	{
		private readonly ChildrenChangedAction action;

		public ChildrenChangedEventArgs(ChildrenChangedAction action)
		{
			this.action = action;
		}

		public ChildrenChangedAction Action
		{
			get { return action; }
		}
	}
}
