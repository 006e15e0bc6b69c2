/*
 * Backs the dialog that creates a new mount point, and defines the event args that report mount
 * type changes. Path is checked against its Required attribute, and Device rejects an empty value
 * while a device is required. Setting Type recomputes IsDeviceRequired (false only for DBFS),
 * raises MountTypeChanged and reruns validation, and each validation pass updates CanMount. Mount
 * builds a Mount from the path, the type string and the device, then raises Updated when the
 * service callback runs.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount {
    /// <summary>
    /// Carries the newly selected mount type to MountTypeChanged listeners.
    /// </summary>
    public class MountTypeChangedEventArgs : EventArgs {
        private readonly MountType type;

        public MountTypeChangedEventArgs(MountType type) {
            this.type = type;
        }

        public MountType Type {
            get { return type; }
        }
    }

    public class MountPointConfigModel : INotifyPropertyChanged {
        private readonly IFileSystemService fileSystemService;

        private readonly ValidationService validationService;

        private MountType type;

        /// <summary>
        /// Path and device start as empty strings rather than null, so Mount sends empty values if
        /// nothing was entered.
        /// </summary>
        private String path = String.Empty;
        private String device = String.Empty;

        /// <summary>
        /// Starts true, so Device counts as required until Type is set.
        /// </summary>
        private Boolean isDeviceRequired = true;
        private Boolean canMount;

        public MountPointConfigModel() {
            fileSystemService = Studio.StudioContext.GetService<IFileSystemService>();
            validationService = new ValidationService();

            validationService.ValidationExecuted += OnValidationExecuted;
        }

        #region Properties

        [Required(ErrorMessageResourceType = typeof(MountStrings), ErrorMessageResourceName = "PathRequiredErrorMessage")]
        public String Path {
            get { return path; }
            set {
                ValidationUtil.ValidateProperty(this, value, "Path");

                path = value;
                NotifyPropertyChanged("Path");
            }
        }

        public MountType Type {
            get { return type; }
            set {
                type = value;
                NotifyPropertyChanged("Type");
                OnMountTypeChanged();
            }
        }

        public String Device {
            get { return device; }
            set {
                // Throws instead of storing, so an empty value never replaces the current device
                // while one is required. With DBFS selected, for example, an empty device is
                // accepted.
                if (IsDeviceRequired && String.IsNullOrEmpty(value)) {
                    throw new ValidationException(MountStrings.LocalPathRequiredErrorMessage);
                }

                device = value;
                NotifyPropertyChanged("Device");
            }
        }

        public Boolean IsDeviceRequired {
            get { return isDeviceRequired; }
            set {
                isDeviceRequired = value;
                NotifyPropertyChanged("IsDeviceRequired");
            }
        }

        public Boolean CanMount {
            get { return canMount; }
            set {
                canMount = value;
                NotifyPropertyChanged("CanMount");
            }
        }

        public ValidationService ValidationService {
            get { return validationService; }
        }
        #endregion

        #region Action

        public void Mount() {
            // The type is sent as its short string from MountTypeUtil, which throws for any type
            // it does not map.
            Models.FileSystem.Mount mount = new Models.FileSystem.Mount(false, path, MountTypeUtil.ConvertToString(type), device);
            fileSystemService.Mount(mount, (added) => {
                Updated(this, EventArgs.Empty);
            });
        }

        #endregion
        #region Event handler

        private void OnValidationExecuted(Object sender, EventArgs e) {
            CanMount = !validationService.HasErrors;
        }
        #endregion
        #region NotifyPropertyChanged

        /// <summary>
        /// All three events start with an empty handler, so they can be raised with no subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
        public event EventHandler Updated = (sender, e) => { };
        public event EventHandler<MountTypeChangedEventArgs> MountTypeChanged = (sender, e) => { };

        private void NotifyPropertyChanged(String propertyName) {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnMountTypeChanged() {
            // The requirement is updated before the event and Validate run. Listeners and the
            // Device setter therefore already see the rule for the new type, for example no device
            // required after switching to DBFS.
            IsDeviceRequired = Type != MountType.DBFS;

            MountTypeChanged(this, new MountTypeChangedEventArgs(Type));
            validationService.Validate();
        }
        #endregion
    }
}
