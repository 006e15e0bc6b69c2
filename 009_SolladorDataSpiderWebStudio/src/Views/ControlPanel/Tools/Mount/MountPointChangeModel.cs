/*
 * Backs the dialog that moves an existing mount point to a new path. Device and old path are fixed
 * at construction. NewPath is checked against its Required attribute on each set. The validation
 * service's ValidationExecuted event keeps CanUpdate equal to the absence of errors. UpdateChanges
 * sends the old and new paths to the file system service and raises Updated once the service
 * callback runs.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount {
    public class MountPointChangeModel : INotifyPropertyChanged {
        private readonly IFileSystemService fileSystemService;
        private readonly ValidationService validationServlce;

        private String device;
        private String oldPath;
        private String newPath;

        private Boolean canUpdate;

        public MountPointChangeModel(String device, String oldPath) {
            fileSystemService = Studio.StudioContext.GetService<IFileSystemService>();
            validationServlce = new ValidationService();

            this.device = device;
            this.oldPath = oldPath;

            validationServlce.ValidationExecuted += OnValidationExecuted;
        }

        #region Properties

        public ValidationService ValidationService {
            get { return validationServlce; }
        }
        
        public String Device {
            get { return device; }
        }

        public String OldPath {
            get { return oldPath; }
        }
        
        [Required(ErrorMessageResourceType = typeof(MountStrings), ErrorMessageResourceName = "NewPathRequiredErrorMessage")]
        public String NewPath {
            get { return newPath; }
            set {
                // Validation runs before the assignment, so if it throws, the previous path is
                // kept.
                ValidationUtil.ValidateProperty(this, value, "NewPath");

                newPath = value;
                NotifyPropertyChanged("NewPath");
            }
        }

        public Boolean CanUpdate {
            get { return canUpdate; }
            set {
                canUpdate = value;
                NotifyPropertyChanged("CanUpdate");
            }
        }
        #endregion

        #region Methods

        public void UpdateChanges() {
            // The callback's path and added arguments are ignored, so listeners learn only that
            // the change completed.
            fileSystemService.ChangeMountPoint(oldPath, newPath, (path, added) => {
                Updated(this, EventArgs.Empty);
            });
        }
        #endregion

        #region Event handler

        private void OnValidationExecuted(Object sender, EventArgs e) {
            // Recomputed after every validation pass, so the update command follows the current
            // error state.
            CanUpdate = !validationServlce.HasErrors;
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Both events start with an empty handler, so they can be raised with no subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
        public event EventHandler Updated = (sender, e) => { };

        private void NotifyPropertyChanged(String propertyName) {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
