/*
 * Drives the mount tool: it loads the mount point list from the file system service into the list
 * model and carries out mount, unmount and refresh requests. Each service call takes a callback,
 * and the list model is changed only inside those callbacks. The list therefore changes when the
 * service reports back, not when an action is requested.
 */
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount {
    
    public class MountMainViewModel : StudioBaseViewModel {
        private readonly MountListViewModel listModel;

        private readonly IFileSystemService fileSystemService;

        #region Constructors

        public MountMainViewModel(StudioContext studioContext) : base(studioContext) {
            listModel = new MountListViewModel();
            fileSystemService = Studio.StudioContext.GetService<IFileSystemService>();
            InitListModel();
        }
        #endregion
        
        #region Properties

        public MountListViewModel ListModel {
            get { return listModel; }
        }
        #endregion
        
        #region Action

        public void Mount(Models.FileSystem.Mount mount) {
            DoMount(mount);
        }

        /// <summary>
        /// Sends one unmount request per selected entry, and each removal happens on its own in its
        /// callback.
        /// </summary>
        public void Unmount(MountModel[] mounts) {
            foreach (MountModel mount in mounts) {
                DoUnmount(mount);
            }
        }

        /// <summary>
        /// The list is emptied at once but refilled only when the service callback runs, so it can
        /// show as empty in between.
        /// </summary>
        public void Refresh() {
            listModel.Mounts.Clear();
            InitListModel();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sorts the returned mounts before adding them, so the list follows Mount's own ordering.
        /// Each entry keeps a reference to the list model.
        /// </summary>
        private void InitListModel() {
            fileSystemService.GetMountPointList(mounts => {
                System.Array.Sort(mounts);
                foreach (Models.FileSystem.Mount mount in mounts) {
                    listModel.Mounts.Add(new MountModel(listModel, mount));
                }
            });
        }

        private void DoMount(Models.FileSystem.Mount mount) {
            fileSystemService.Mount(mount, (added) => {
                listModel.Mounts.Add(new MountModel(listModel, added));
            });
        }

        private void DoUnmount(MountModel mount) {
            // The callback reports the removed name, which Search matches against each entry's
            // absolute mount path. An unknown name leaves the list unchanged.
            fileSystemService.Unmount(mount.Name, removed => {
                MountModel removedModel = listModel.Search(removed);
                if (removedModel != null) {
                    listModel.Mounts.Remove(removedModel);
                }
            });
        }
        #endregion
    }
}
