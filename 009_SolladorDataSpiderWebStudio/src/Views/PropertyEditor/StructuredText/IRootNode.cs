namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    /// <summary>
    /// Root of a structured-text tree (the structured root or the format root); it has no parent and cannot be dragged.
    /// </summary>
    public interface IRootNode : ITreeNode
    {
    }
}
