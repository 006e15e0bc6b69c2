// Stands in for Infragistics' DependencyObjectNotifier: a DependencyObject that raises PropertyChanged.
using System.ComponentModel;
using System.Windows;

namespace Infragistics
{
    public abstract class DependencyObjectNotifier : DependencyObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
