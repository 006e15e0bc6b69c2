/*
 * Holds three memory figures (max, total and free), which can only be set through the nested
 * fluent builder because the constructor is private. Each setter writes into one MemoryInfo that
 * the builder owns and returns the builder for chaining. Info hands out that same object, so any
 * setter called after reading Info changes the instance already given out.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.Server
{
    public class MemoryInfo
    {
        private Int64 max;
        private Int64 total;
        private Int64 free;

        private MemoryInfo() { }

        public Int64 Max
        {
            get { return max; }
        }

        public Int64 Total
        {
            get { return total; }
        }

        public Int64 Free
        {
            get { return free; }
        }

        public static MemoryInfoBuilder Builder()
        {
            return new MemoryInfoBuilder();
        }

        public class MemoryInfoBuilder
        {
            /// <summary>
            /// Created once per builder and never replaced; every setter writes into this instance.
            /// </summary>
            private readonly MemoryInfo info;

            public MemoryInfoBuilder()
            {
                info = new MemoryInfo();
            }

            public MemoryInfoBuilder Max(Int64 max)
            {
                info.max = max;
                return this;
            }

            public MemoryInfoBuilder Total(Int64 total)
            {
                info.total = total;
                return this;
            }

            public MemoryInfoBuilder Free(Int64 free)
            {
                info.free = free;
                return this;
            }

            public MemoryInfo Info
            {
                get { return info; }
            }
        }
    }
}
