/*
 * Multimap that keeps a list of values per key. Add appends, so one key can hold several values,
 * duplicates included, in insertion order.
 */
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.Framework.Util
{
    public class ListedDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, List<TValue>> dictionary = new Dictionary<TKey, List<TValue>>();

        public bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }

        public TValue[] this[TKey key]
        {
            // Returns a copy as an array, so changing it does not change the stored list; an
            // unknown key throws KeyNotFoundException.
            get { return dictionary[key].ToArray(); }
        }

        public void Add(TKey key, TValue value)
        {
            if (!dictionary.ContainsKey(key))
                dictionary.Add(key, new List<TValue>());
            dictionary[key].Add(value);
        }

        public void Clear()
        {
            dictionary.Clear();
        }

        public void Remove(TKey key)
        {
            dictionary.Remove(key);
        }

        public void Foreach(TKey key, Action<TValue> action)
        {
            // The action runs over a snapshot array, so it may Add to the same key without
            // disturbing the iteration.
            Array.ForEach(dictionary[key].ToArray(), action);
        }
    }
}
