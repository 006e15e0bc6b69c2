/*
 * Base for view models that keep the StudioContext passed to their constructor and raise
 * PropertyChanged through NotifyPropertyChanged. The event starts with an empty handler, so
 * raising it needs no null check. Dispose does nothing unless a subclass overrides it.
 */
using System;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Views {
    public class StudioBaseViewModel : INotifyPropertyChanged, IDisposable {
        private readonly StudioContext studioContext;

        public StudioBaseViewModel( StudioContext studioContext ) {
            this.studioContext = studioContext;
        }
    
        public virtual void Dispose() { }

        public StudioContext StudioContext {
            get {
                return studioContext;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => {
        };
        protected void NotifyPropertyChanged(string propertyName) {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
