/*
 * Holds the access list of one repository project: its path and owner, a shared flag, and separate
 * lists of user and group entries, each carrying an integer mode. AddUser and AddGroup append new
 * entries. The Users and Groups properties expose the live lists, so callers can also change them
 * directly.
 */
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Models.Project {
    public class ProjectACLModel {
        public class UserEntry : Entry {
            public UserEntry(String id)
                : base(id) {
            }

            public override bool IsUser {
                get { return true; }
            }
        }

        public class GroupEntry : Entry {
            public GroupEntry(String id)
                : base(id) {
            }

            public override bool IsUser {
                get { return false; }
            }
        }

        /// <summary>
        /// Base for both entry kinds. IsUser is the only member in which UserEntry and GroupEntry
        /// differ.
        /// </summary>
        public abstract class Entry {
            private readonly String id;
            private int mode;

            public Entry(String id) {
                this.id = id;
            }

            public String Id {
                get { return id; }
            }

            public int Mode {
                get { return mode; }
                set { mode = value; }
            }

            public abstract bool IsUser { get; }
        }

        private readonly String repositoryPath;
        private readonly String owner;
        private bool isShared;
        private readonly List<Entry> users = new List<Entry>();
        private readonly List<Entry> groups = new List<Entry>();

        public ProjectACLModel(String repositoryPath, String owner) {
            this.repositoryPath = repositoryPath;
            this.owner = owner;
        }

        public String RepositoryPath {
            get { return repositoryPath; }
        }

        public String Owner {
            get { return owner; }
        }

        public bool IsShared {
            get { return isShared; }
            set { isShared = value; }
        }

        public List<Entry> Users {
            get { return users; }
        }

        public List<Entry> Groups {
            get { return groups; }
        }

        /// <summary>
        /// Does not check for an id already present, so adding the same id twice leaves two
        /// entries.
        /// </summary>
        public void AddUser(String id, int mode) {
            users.Add(new UserEntry(id) { Mode = mode });
        }

        public void AddGroup(String id, int mode) {
            groups.Add(new GroupEntry(id) { Mode = mode });
        }

    }
}
