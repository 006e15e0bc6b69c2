/*
 * Hands out one Executor per string key and creates it, along with its worker thread, on first
 * request. CleanUp interrupts every cached executor and empties the cache, so a later Get with the
 * same key starts a fresh executor.
 */
using System.Collections.Generic;

namespace Sollador.DataSpider.Framework.Util
{
    public static class ExecutorFactory
    {
        private static Dictionary<string, Executor> cache = new Dictionary<string, Executor>();

        public static Executor Get(string key)
        {
            if (!cache.ContainsKey(key))
                cache.Add(key, new Executor());
            return cache[key];
        }

        public static Executor Get()
        {
            // All parameterless callers share the one executor stored under "default".
            return Get("default");
        }

        public static void CleanUp()
        {
            foreach (Executor executor in cache.Values)
                executor.Interrupt();
            cache.Clear();
        }
    }
}
