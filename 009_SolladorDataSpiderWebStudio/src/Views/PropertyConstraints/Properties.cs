/*
 * Holds string key/value entries in insertion order, plus a dictionary for lookup by key. AddEntry
 * writes to both, so the two stay in step only while keys are unique.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
	public class Properties
	{
		public struct Entry
		{
			public string Key;
			public string Value;

			public Entry(string key, string value)
			{
				Key = key;
				Value = value;
			}
		}

		private readonly List<Entry> entryList = new List<Entry>();
		private readonly Dictionary<string, string> valueTable = new Dictionary<string, string>();

		public Properties()
		{
		}

		public Properties(Entry[] entries)
		{
			Array.ForEach(entries, entry => AddEntry(entry));
		}

		public void AddEntry(Entry entry)
		{
			entryList.Add(entry);
			// Dictionary.Add throws on a duplicate key, and by then the entry is already in the
			// list.
			valueTable.Add(entry.Key, entry.Value);
		}

		public string this[string key]
		{
			get
			{
				// An unknown key throws KeyNotFoundException rather than returning null.
				return valueTable[key];
			}
		}


		public Entry[] Entries
		{
			get
			{
				// Each call returns a new array copy. GetEnumerator walks that copy, so entries
				// added during enumeration are not seen.
				return entryList.ToArray();
			}
		}

		public IEnumerator<Entry> GetEnumerator()
		{
			foreach (var entry in Entries)
			{
				yield return entry;
			}
		}
	}
}
