/*
 * Root view model for the options dialog. On construction it copies the config manager's current
 * model into its own DesignerConfigModel and builds the run and edit child view models over that
 * single copy. Both tabs therefore edit the same instance, and ConfigModel returns exactly what
 * the dialog saves. Setting either child raises PropertyChanged so that bindings to RunOption or
 * EditOption pick up the new object.
 */
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Config;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Option {
    public class OptionViewModel : INotifyPropertyChanged {
        /// <summary>
        /// Readonly and created once, so the instance handed to the children and returned by
        /// ConfigModel stays the same for this object's lifetime.
        /// </summary>
        private readonly DesignerConfigModel configModel = new DesignerConfigModel();
        private RunOptionViewModel runOption;
        private EditOptionViewModel editOption;

        public OptionViewModel() {
            RefreshOptionViewModel();
        }

        public DesignerConfigModel ConfigModel {
            get {
                return this.configModel;
            }
        }

        public RunOptionViewModel RunOption {
            get {
                return this.runOption;
            }
            set {
                this.runOption = value;
                NotifyPropertyChanged("RunOption");
            }
        }

        public EditOptionViewModel EditOption {
            get {
                return this.editOption;
            }
            set {
                this.editOption = value;
                NotifyPropertyChanged("EditOption");
            }
        }

        private void RefreshOptionViewModel() {
            DesignerConfigModel configModel = DesignerConfigManager.Instance.ConfigModel;
            // Edits go into this instance rather than into the one returned by the manager; the
            // manager's model only changes when the dialog saves.
            this.configModel.CopyFrom(configModel);

            RunOption = new RunOptionViewModel(this.configModel);
            EditOption = new EditOptionViewModel(this.configModel);
        }

        #region INotifyPropertyChanged implementation

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        private void NotifyPropertyChanged(string propertyName) {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged implementation
    }
}
