/*
 * Describes a permission change for one path: the owner, group and mode to set, plus three flags
 * that say which of these may be changed. Values and flags are set separately, so a filled-in
 * Owner with AllowChangeOwner false is possible. PermissionArgsBuilder, obtained from Create, sets
 * one property per call and returns itself for chaining.
 */
namespace Sollador.DataSpider.WebStudio.Models.FileSystem {

    public class PermissionArgs {

        /// <summary>
        /// For example Create("/data/x").Owner("u").Chown(true).ToArgs() gives a PermissionArgs for
        /// "/data/x" with owner "u" and AllowChangeOwner true.
        /// </summary>
        public static PermissionArgsBuilder Create(string path) {
            return new PermissionArgsBuilder(path);
        }

        public string Path {
            get; set;
        }

        public string Owner {
            get; set;
        }

        public string Group {
            get; set;
        }

        /// <summary>
        /// Stored as a plain int; nothing here checks its range.
        /// </summary>
        public int Mode {
            get; set;
        }

        public bool AllowChangeOwner {
            get; set;
        }

        public bool AllowChangeGroup {
            get; set;
        }

        public bool AllowChangeMode {
            get; set;
        }
        

        public class PermissionArgsBuilder {

            private readonly PermissionArgs args;

            public PermissionArgsBuilder(string path) {
                args = new PermissionArgs();
                args.Path = path;
            }

            public PermissionArgsBuilder Owner(string owner) {
                args.Owner = owner;
                return this;
            }

            public PermissionArgsBuilder Group(string group) {
                args.Group = group;
                return this;
            }

            public PermissionArgsBuilder Mode(int mode) {
                args.Mode = mode;
                return this;
            }

            public PermissionArgsBuilder Chown(bool chown) {
                args.AllowChangeOwner = chown;
                return this;
            }

            public PermissionArgsBuilder Chgrp(bool chgrp) {
                args.AllowChangeGroup = chgrp;
                return this;
            }

            public PermissionArgsBuilder Chmod(bool chmod) {
                args.AllowChangeMode = chmod;
                return this;
            }

            /// <summary>
            /// Returns the builder's own instance, not a copy, so further builder calls still
            /// change an object already handed out.
            /// </summary>
            public PermissionArgs ToArgs() {
                return args;
            }
        }

    }
}
