/*
 * Holds the observable list of mount entries shown in the mount tool and looks entries up by name.
 * Search walks the list and returns the first entry whose Name matches exactly, or null if none
 * does. Names copies every name, in list order, into a new array on each read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount {
    public class MountListViewModel {
        private readonly ObservableCollection<MountModel> mounts;

        public MountListViewModel() {
            mounts = new ObservableCollection<MountModel>();
        }

        public ObservableCollection<MountModel> Mounts {
            get { return mounts; }
        }

        public MountModel Search(String name) {
            foreach (MountModel model in mounts) {
                if (model.Name == name) return model;
            }
            return null;
        }

        public String[] Names {
            get {
                List<String> names = new List<String>();
                foreach (MountModel model in mounts) {
                    names.Add(model.Name);
                }
                return names.ToArray();
            }
        }
    }
}
