// Stands in for Infragistics' IProvidePropertyPersistenceSettings: an object that tells a layout
// saver which of its properties to skip or to restore first, and hears when loading is done.
using System.Collections.Generic;

namespace Infragistics
{
    public interface IProvidePropertyPersistenceSettings
    {
        List<string> PropertiesToIgnore { get; }

        List<string> PriorityProperties { get; }

        void FinishedLoadingPersistence();
    }
}
