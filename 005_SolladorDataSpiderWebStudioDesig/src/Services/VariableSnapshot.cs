/*
 * Holds a set of variable values keyed by variable ID, along with the IDs of related scripts and
 * the variables marked as changed. The property getters return new arrays, so callers cannot
 * change the internal lists. Copy produces an independent snapshot, which lets one state be kept
 * while another is changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	public class VariableSnapshotEventArgs : EventArgs
	{
		readonly VariableSnapshot variableSnapshot;

		public VariableSnapshotEventArgs(VariableSnapshot snapshot)
		{
			variableSnapshot = snapshot;
		}

		public VariableSnapshot VariableSnapshot
		{
			get { return variableSnapshot; }
		}
	}

	public class VariableSnapshot
	{
		readonly List<string> relatedScriptList = new List<string>();
		readonly List<string> changedVariableList = new List<string>();
		/// <summary>
		/// The keys of this map are the source of VariableIDs, so only variables given a value
		/// through SetValue are listed there.
		/// </summary>
		readonly Dictionary<string, string> variableValueMap = new Dictionary<string, string>();

		public VariableSnapshot()
		{
		}

		public string[] RelatedScriptIDs
		{
			get { return relatedScriptList.ToArray(); }
		}

		public string[] VariableIDs
		{
			get { return variableValueMap.Keys.ToArray(); }
		}

		public string[] ChangedVariables
		{
			get { return changedVariableList.ToArray(); }
		}

		public void SetValue(string variableId, string value)
		{
			// Overwrites any existing value, so setting the same ID twice keeps only the last
			// value.
			variableValueMap[variableId] = value;
		}

		public string GetValue(string variableId)
		{
			// An ID that was never set throws KeyNotFoundException, because this uses the
			// Dictionary indexer.
			return variableValueMap[variableId];
		}

		public void AddRelatedScript(string scriptId)
		{
			// Duplicates are not filtered out, and the same applies to AddChangedVariable.
			relatedScriptList.Add(scriptId);
		}

		public void AddChangedVariable(string variableId)
		{
			changedVariableList.Add(variableId);
		}

		public void ClearChangedVariables()
		{
			changedVariableList.Clear();
		}

		/// <summary>
		/// Fills new lists and a new map, so later changes to either snapshot do not affect the
		/// other. The string values themselves are shared, which is harmless because strings are
		/// immutable.
		/// </summary>
		public VariableSnapshot Copy()
		{
			var newShapshot = new VariableSnapshot();
			newShapshot.relatedScriptList.AddRange(relatedScriptList);
			newShapshot.changedVariableList.AddRange(changedVariableList);
			foreach (string variableId in variableValueMap.Keys)
			{
				newShapshot.variableValueMap.Add(variableId, variableValueMap[variableId]);
			}
			return newShapshot;
		}
	}
}
