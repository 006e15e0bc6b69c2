using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Models.Version;

namespace Sollador.DataSpider.WebStudio.Views.Version
{
    public class VersionModel : INotifyPropertyChanged
    {
        private string productSpecTitle;
        private string productSpecVersion;
        private string installerTitle;
        private IEnumerable<ModuleInfo> pluginModules;
        private IEnumerable<ModuleInfo> systemModules;
        /// <summary>
        /// Stored exactly as given; the view model sorts patches before assigning them.
        /// </summary>
        private IEnumerable<PatchInfo> patches;

        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check even when nothing
        /// has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public string ProductSpecTitle
        {
            get { return productSpecTitle; }
            set
            {
                productSpecTitle = value;
                NotifyPropertyChanged("ProductSpecTitle");
            }
        }

        public string ProductSpecVersion
        {
            get { return productSpecVersion; }
            set
            {
                productSpecVersion = value;
                NotifyPropertyChanged("ProductSpecVersion");
            }
        }

        public string InstallerTitle
        {
            get { return installerTitle; }
            set
            {
                installerTitle = value;
                NotifyPropertyChanged("InstallerTitle");
            }
        }

        /// <summary>
        /// Read from product info on every access, with no backing field, so it never raises a
        /// change notification.
        /// </summary>
        public string Copyright
        {
            get { return ProductInfo.VendorCopyright; }
        }

        public IEnumerable<ModuleInfo> PluginModules 
        {
            get { return pluginModules; }
            set
            {
                pluginModules = value;
                NotifyPropertyChanged("PluginModules");
            }
        }

        public IEnumerable<ModuleInfo> SystemModules
        {
            get { return systemModules; }
            set
            {
                systemModules = value;
                NotifyPropertyChanged("SystemModules");
            }
        }

        public IEnumerable<PatchInfo> Patches
        {
            get { return patches; }
            set
            {
                patches = value;
                NotifyPropertyChanged("Patches");
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
