/*
 * Describes one mounted file system: whether it is a system mount, the mount point as a FilePath,
 * its type, its device and its option map. Instances sort by the mount point's absolute path
 * through IComparable, and ToString gives a short form for logs.
 */
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Models.FileSystem {

    public class Mount : IComparable<Mount> {

        private readonly bool systemMount;
        private readonly FilePath mountPoint;
        private readonly string type;
        private readonly string device;
        private readonly Dictionary<string, string> options = new Dictionary<string, string>();

        public Mount(bool systemMount, string path, string type, string device) {
            this.systemMount = systemMount;
            this.mountPoint = new FilePath(path);
            this.type = type;
            this.device = device;
        }

        /// <summary>
        /// Copies the given options into a new dictionary so later changes to the caller's map do
        /// not reach this mount; a null map leaves the empty one from the field initializer.
        /// </summary>
        public Mount(bool systemMount, string path, string type, string device, IDictionary<string, string> options)
            : this(systemMount, path, type, device) {

            if (options != null) {
                this.options = new Dictionary<string, string>(options);
            }
        }

        public bool SystemMount {
            get { return systemMount; }
        }

        public FilePath MountPoint {
            get { return mountPoint; }
        }

        public string Type {
            get { return type; }
        }

        public string Device {
            get { return device; }
        }

        /// <summary>
        /// Returns the live dictionary, so callers who change it change this mount.
        /// </summary>
        public Dictionary<string, string> Options {
            get { return options; }
        }

        /// <summary>
        /// Orders by string.CompareTo on the absolute paths, which compares with the current
        /// culture; other must not be null.
        /// </summary>
        public int CompareTo(Mount other) {
            return mountPoint.AbsolutePath.CompareTo(other.mountPoint.AbsolutePath);
        }

        public override string ToString() {
            // For example "Mount[/data,type=ext4,device=/dev/sdb1]".
            return string.Format("Mount[{0},type={1},device={2}]", mountPoint.AbsolutePath, type, device);
        }
    }
}
