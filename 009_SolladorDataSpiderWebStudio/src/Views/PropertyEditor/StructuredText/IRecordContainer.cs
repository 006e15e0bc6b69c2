namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    /// <summary>
    /// A node that holds records as its children (a group).
    /// </summary>
    public interface IRecordContainer : ITreeNode
    {
    }
}
