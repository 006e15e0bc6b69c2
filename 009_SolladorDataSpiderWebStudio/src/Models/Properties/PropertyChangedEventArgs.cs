/*
 * Carries one property change: the object that raised it plus the old and new Property values. In
 * the property classes shown, OldValue is a snapshot clone and NewValue is the live property
 * itself.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.Properties {

    public class PropertyChangedEventArgs : EventArgs {

        private readonly Property oldValue;
        private readonly Property newValue;
        private readonly object originalSource;

        public object OriginalSource {
            get {
                return originalSource;
            }
        }

        public Property OldValue {
            get { return oldValue; }
        }

        public Property NewValue {
            get { return newValue; }
        }

        public PropertyChangedEventArgs(object originalSource, Property oldValue, Property newValue) {
            this.originalSource = originalSource;
            this.oldValue = oldValue;
            this.newValue = newValue;
        }
    }
}
