/*
 * Holds a single lock flag for the wizard window and raises PropertyChanged for IsLocked on every
 * set, even when the value does not change.
 */
using System.ComponentModel;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Wizard {

    public class WizardViewModel : INotifyPropertyChanged {

        private bool locked;

        public event PropertyChangedEventHandler PropertyChanged = delegate {};

        public bool IsLocked {
            get {
                return locked;
            }
            set {
                locked = value;
                PropertyChanged(this, new PropertyChangedEventArgs("IsLocked"));
            }
        }

    }

}
