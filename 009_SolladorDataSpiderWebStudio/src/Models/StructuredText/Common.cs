/*
 * Fixed or variable length text layout, and the read or write direction.
 */
namespace Sollador.DataSpider.WebStudio.Models.StructuredText
{
    public enum StructuredTextType
    {
        FixedLength,
        VariableLength
    }

    public enum OperationMode
    {
        Read,
        Write
    }
}
