namespace Sollador.DataSpider.Framework.DataObjects
{
    /// <summary>
    /// One recorded change that UndoManager can take back and apply again.
    /// </summary>
    public interface History
    {
        void Undo();
        void Redo();
    }
}
