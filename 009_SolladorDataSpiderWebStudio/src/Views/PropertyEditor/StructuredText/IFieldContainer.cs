namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    /// <summary>
    /// A node that holds fields as its children (a record, or the format root).
    /// </summary>
    public interface IFieldContainer : ITreeNode
    {
    }
}
