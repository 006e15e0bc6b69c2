/*
 * Exposes the editing options of a DesignerConfigModel to data binding. Each settable property
 * reads and writes straight through to the model passed in, then raises PropertyChanged with its
 * own name. The model is held, not copied, so it is shared with any other view model built on the
 * same instance, as OptionViewModel does with RunOptionViewModel. IsTeamDevelopment is the only
 * value here taken from the studio context rather than the model.
 */
using Sollador.DataSpider.WebStudio.Models.Config;
using Sollador.DataSpider.WebStudio.Views;
using System.ComponentModel;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Option {
    public class EditOptionViewModel : INotifyPropertyChanged {
        private readonly DesignerConfigModel configModel;

        public EditOptionViewModel(DesignerConfigModel configModel) {
            this.configModel = configModel;
        }

        public int ProjectHistorySize {
            get {
                return configModel.ProjectHistorySize;
            }
            // No comparison with the old value is made, so every set raises the event even when
            // nothing changed; the other setters behave the same way.
            set {
                configModel.ProjectHistorySize = value;
                NotifyPropertyChanged("ProjectHistorySize");
            }
        }

        public bool IsBackupEnabled {
            get {
                return configModel.IsBackupEnabled;
            }
            set {
                configModel.IsBackupEnabled = value;
                NotifyPropertyChanged("IsBackupEnabled");
            }
        }

        public int BackupInterval {
            get {
                return configModel.BackupInterval;
            }
            set {
                configModel.BackupInterval = value;
                NotifyPropertyChanged("BackupInterval");
            }
        }

        public bool IsCommitConfirmDialogChecked {
            get {
                return configModel.IsCommitConfirmDialogChecked;
            }
            set {
                configModel.IsCommitConfirmDialogChecked = value;
                NotifyPropertyChanged("IsCommitConfirmDialogChecked");
            }
        }

        /// <summary>
        /// Read-only and never announced through PropertyChanged, so a binding keeps whatever value
        /// it read when it first evaluated this property.
        /// </summary>
        public bool IsTeamDevelopment {
            get {
                return Studio.StudioContext.IsTeamDevelopmentEnabled;
            }
        }

        public bool IsSmartCompilerEnabled {
            get {
                return configModel.IsSmartCompilerEnabled;
            }
            set {
                configModel.IsSmartCompilerEnabled = value;
                NotifyPropertyChanged("IsSmartCompilerEnabled");
            }
        }

        #region INotifyPropertyChanged implementation

        /// <summary>
        /// Starts with an empty handler so NotifyPropertyChanged can invoke the event without a
        /// null check, even when nothing has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        private void NotifyPropertyChanged(string propertyName) {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged implementation
    }
}
