using System;

namespace Sollador.DataSpider.Framework.DataObjects
{
    /// <summary>
    /// A field that refers to another model and passes on that model's ModifiedChanged, so the
    /// owning model can follow it.
    /// </summary>
    public interface IModelReferenceField
    {
        DataModel DataModel { get; }

        event EventHandler<ModifiedChangedEventArgs> ModifiedChanged;
    }
}
