/*
 * Wraps a file system mount for display in the mount list, exposing its mount point, type and
 * device along with a fixed icon path.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.FileSystem;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount {
    public class MountModel {
        private readonly MountListViewModel listModel;
        private readonly Models.FileSystem.Mount mount;

        /// <summary>
        /// Leaves mount null, so every property except ImageUri throws until the two-argument
        /// constructor is used.
        /// </summary>
        public MountModel() { }

        public MountModel(MountListViewModel model, Models.FileSystem.Mount mount) {
            listModel = model;
            this.mount = mount;
        }

        public FilePath MountPoint {
            get { return mount.MountPoint; }
        }

        /// <summary>
        /// The absolute mount path serves as the key that Search and unmounting use to find
        /// entries.
        /// </summary>
        public String Name {
            get { return mount.MountPoint.AbsolutePath; }
        }

        public String Type {
            get { return mount.Type; }
        }

        public String Device {
            get { return mount.Device; }
        }
        
        public String ImageUri {
            get { return "/WebStudio.Studio;component/Images/ControlPanel/Mount/MountPoint_small.png"; }
        }
    }
}
