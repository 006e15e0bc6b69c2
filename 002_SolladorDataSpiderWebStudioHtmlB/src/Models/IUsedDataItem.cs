/*
 * Item with a definition that yields column value strings per row.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    internal interface IUsedDataItem
    {
        UsedDataItemDefinition Template { get; }
        string[] CreateColumnValues(int rowIndex);
    }
}
