namespace Sollador.DataSpider.Framework.DataObjects
{
    /// <summary>
    /// A unit of work that DataModelContext.Execute runs inside a transaction.
    /// </summary>
    public interface Operation
    {
        void Execute();
    }
}
