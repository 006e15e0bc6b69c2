/*
 * Immutable event data for the end of one component's run, carrying the component id, a timestamp
 * and failure information, all fixed at construction and exposed through read-only properties.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	public class ComponentEndEventArgs : EventArgs
	{
		public ComponentEndEventArgs(string componentId, long timestamp, FailureInfo failureInfo)
		{
			this.componentId = componentId;
			this.timestamp = timestamp;
			this.failureInfo = failureInfo;
		}

		public string ComponentId
		{
			get { return componentId; }
		}

		public long Timestamp
		{
			get { return timestamp; }
		}

		public FailureInfo FailureInfo
		{
			get { return failureInfo; }
		}

		private readonly string componentId;
		private readonly long timestamp;
		private readonly FailureInfo failureInfo;
	}
}
