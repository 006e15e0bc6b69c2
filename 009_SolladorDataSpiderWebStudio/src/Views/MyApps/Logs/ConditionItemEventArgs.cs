/*
 * Event data carrying the one SearchConditionItem an event concerns, such as a double-clicked item
 * in the condition list.
 */
using System;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Logs
{
	public class ConditionItemEventArgs : EventArgs
	{
		private readonly SearchConditionItem condition;

		public ConditionItemEventArgs(SearchConditionItem condition)
		{
			this.condition = condition;
		}

		public SearchConditionItem Condition { get { return condition; } }
	}
}
