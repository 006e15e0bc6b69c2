/*
 * Describes one change to a set of IOValueConstraint entries. It covers four kinds of change:
 * entries added, entries removed, a key renamed, or old entries replaced by new ones. Callers
 * build it only through the four static factories, which route through one private constructor.
 * That constructor fills just the fields that belong to the chosen kind. Handlers should check
 * EventType first, because fields for the other kinds stay null.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Event {
	public class IOValueConstraintEventArgs : EventArgs {
		public enum Type { Added, Removed, KeyChanged, Updated }

		/// <summary>
		/// For an Updated event, only oldValues and newValues are set. For a KeyChanged event, no
		/// array is set at all.
		/// </summary>
		private readonly IOValueConstraint[] oldValues, newValues, addedValues, removedValues;
		private readonly Type type;
		private readonly string prevKey, newKey;

		/// <summary>
		/// The meaning of values1 depends on type: it holds the added, removed or old entries.
		/// values2 is used only for Updated, and the key strings are used only for KeyChanged.
		/// </summary>
		private IOValueConstraintEventArgs(Type type, IOValueConstraint[] values1, IOValueConstraint[] values2 = null, string prevKey = null, string newKey = null) {
			switch(type) {
			case Type.Added:
				this.addedValues = values1;
				break;
			case Type.Removed:
				this.removedValues = values1;
				break;
			case Type.KeyChanged:
				this.prevKey = prevKey;
				this.newKey = newKey;
				break;
			case Type.Updated:
				this.oldValues = values1;
				this.newValues = values2;
				break;
			// The factories always pass a named member, so this is reached only if an out-of-range
			// Type value is cast in.
			default:
				throw new InvalidOperationException();
			}

			this.type = type;
		}

		public static IOValueConstraintEventArgs Added(IOValueConstraint[] addedValues, int index = -1) {
			return new IOValueConstraintEventArgs(Type.Added, addedValues);
		}

		public static IOValueConstraintEventArgs Removed(IOValueConstraint[] removedValues) {
			return new IOValueConstraintEventArgs(Type.Removed, removedValues);
		}

		public static IOValueConstraintEventArgs KeyChanged(string prevKey, string newKey) {
			// No arrays apply to a rename, so both are passed as null.
			return new IOValueConstraintEventArgs(Type.KeyChanged, null, null, prevKey, newKey);
		}

		public static IOValueConstraintEventArgs Updated(IOValueConstraint[] oldValues, IOValueConstraint[] newValues) {
			return new IOValueConstraintEventArgs(Type.Updated, oldValues, newValues);
		}

		public IOValueConstraint[] OldValues {
			get { return oldValues; }
		}

		public IOValueConstraint[] NewValues {
			get { return newValues; }
		}

		public IOValueConstraint[] AddedValues {
			get { return addedValues; }
		}

		public IOValueConstraint[] RemovedValues {
			get { return removedValues; }
		}

		public string PreviousKey {
			get { return prevKey; }
		}

		public string NewKey {
			get { return newKey; }
		}

		public Type EventType {
			get { return type; }
		}
	}
}
