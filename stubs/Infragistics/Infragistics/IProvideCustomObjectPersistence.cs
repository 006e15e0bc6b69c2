// Stands in for Infragistics' IProvideCustomObjectPersistence: an object that saves and loads its
// own layout data.
namespace Infragistics
{
    public interface IProvideCustomObjectPersistence
    {
        object SaveObject();

        void LoadObject(object data);
    }
}
