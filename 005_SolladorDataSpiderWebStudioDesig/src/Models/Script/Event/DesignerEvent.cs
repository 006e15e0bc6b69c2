/*
 * Defines immutable event payloads for designer notifications: two types that pair a ScriptContent
 * with the RelationModel data flow added to or deleted from it, and a state-change type that
 * carries no data. Fields are set once in the constructors and only read through getters.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Event {
	/// <summary>
	/// Common base, so a handler can accept any designer event through one parameter type.
	/// </summary>
	public abstract class DesignerEventArgs : EventArgs { }

	public class DataFlowAddEventArgs : DesignerEventArgs {
		private readonly ScriptContent script;
		private readonly RelationModel dataFlow;

		public DataFlowAddEventArgs(ScriptContent script, RelationModel dataFlow) {
			this.script = script;
			this.dataFlow = dataFlow;
		}

		public ScriptContent Script {
			get { return script; }
		}

		public RelationModel DataFlow {
			get { return dataFlow; }
		}
	}

	public class DataFlowDeleteEventArgs : DesignerEventArgs {
		private readonly ScriptContent script;
		private readonly RelationModel dataFlow;

		public DataFlowDeleteEventArgs(ScriptContent script, RelationModel dataFlow) {
			this.script = script;
			this.dataFlow = dataFlow;
		}

		public ScriptContent Script {
			get { return script; }
		}

		public RelationModel DataFlow {
			get { return dataFlow; }
		}
	}
	
	/// <summary>
	/// Signals only that a change happened; handlers must read any new state elsewhere.
	/// </summary>
	public class PspStateChangeEventArgs : DesignerEventArgs { }
}
