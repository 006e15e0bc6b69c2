/*
 * Holds metadata for one entry at a fixed path: lock owner, optional size, type, created and
 * modified stamps, mode bits, owner and group. Outside code can only read these fields, and only
 * the nested EntryInfoBuilder sets them. Create returns a builder whose constructor makes one
 * EntryInfo, and each fluent setter writes straight into that instance and returns the builder for
 * chaining. ToEntryInfo then hands back that same instance rather than a copy.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.FileSystem
{
    public class EntryInfo
    {
        private readonly string path;
        private string lockOwner;
        /// <summary>
        /// Nullable, so an entry can carry no size at all; the builder stores whatever it is given,
        /// null included.
        /// </summary>
        private Int64? size;
        private string type;
        private long created;
        private long modified;
        /// <summary>
        /// Bits in the octal layout that FilePermission tests, e.g. 493 is 0755: full access for
        /// the owner and read and execute for group and others.
        /// </summary>
        private int mode;
        private string owner;
        private string group;

        /// <summary>
        /// Sets only the path; every other field keeps its default of null or zero unless a builder
        /// writes it.
        /// </summary>
        public EntryInfo(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Typical use is Create(path).Size(10).Mode(...).ToEntryInfo(); any setter left uncalled
        /// leaves that field at its default.
        /// </summary>
        public static EntryInfoBuilder Create(string path)
        {
            return new EntryInfoBuilder(path);
        }

        public string Path
        {
            get { return this.path; }
        }

        public String Lock
        {
            get { return this.lockOwner; }
        }

        public Int64? Size
        {
            get { return this.size; }
        }

        public String Type
        {
            get { return this.type; }
        }

        public Int64 Created
        {
            get { return this.created; }
        }

        public Int64 Modified
        {
            get { return this.modified; }
        }

        public Int32 Mode
        {
            get { return this.mode; }
        }

        public String Owner
        {
            get { return this.owner; }
        }

        public String Group
        {
            get { return this.group; }
        }

        public class EntryInfoBuilder
        {
            /// <summary>
            /// The single instance every setter writes into, reachable because the nested class can
            /// touch EntryInfo's private fields.
            /// </summary>
            private readonly EntryInfo entryInfo;

            public EntryInfoBuilder(string path)
            {
                this.entryInfo = new EntryInfo(path);
            }

            public EntryInfoBuilder Lock(String lockOwner)
            {
                this.entryInfo.lockOwner = lockOwner;
                return this;
            }

            public EntryInfoBuilder Size(Int64? size)
            {
                this.entryInfo.size = size;
                return this;
            }

            public EntryInfoBuilder Type(String type)
            {
                this.entryInfo.type = type;
                return this;
            }

            public EntryInfoBuilder Created(Int64 created)
            {
                this.entryInfo.created = created;
                return this;
            }

            public EntryInfoBuilder Modified(Int64 modified)
            {
                this.entryInfo.modified = modified;
                return this;
            }

            public EntryInfoBuilder Mode(int mode)
            {
                this.entryInfo.mode = mode;
                return this;
            }

            public EntryInfoBuilder Owner(String owner)
            {
                this.entryInfo.owner = owner;
                return this;
            }

            public EntryInfoBuilder Group(String group)
            {
                this.entryInfo.group = group;
                return this;
            }

            /// <summary>
            /// Returns the builder's own instance, so setter calls made on the same builder
            /// afterwards still change an EntryInfo already handed out.
            /// </summary>
            public EntryInfo ToEntryInfo()
            {
                return entryInfo;
            }
        }
    }
}
