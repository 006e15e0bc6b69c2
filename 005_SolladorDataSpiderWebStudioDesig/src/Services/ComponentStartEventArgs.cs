/*
 * Immutable event data for the start of one component's run, carrying the component id and a
 * timestamp, both set once in the constructor.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	public class ComponentStartEventArgs : EventArgs
	{
		public ComponentStartEventArgs(string componentId, long timestamp)
		{
			this.componentId = componentId;
			this.timestamp = timestamp;
		}

		public string ComponentId
		{
			get { return componentId; }
		}

		public long Timestamp
		{
			get { return timestamp; }
		}

		private readonly string componentId;
		private readonly long timestamp;
	}
}
