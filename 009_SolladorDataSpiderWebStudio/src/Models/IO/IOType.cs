/*
 * Data types an input or output field can have, each set to an explicit number from 0 to 14, so
 * numeric casts keep their meaning.
 */
namespace Sollador.DataSpider.WebStudio.Models.IO
{
    /// <summary>
    /// Indicates a data type of input/output field.
    /// </summary>
    public enum IoType
    {
        String   = 0,
        Integer  = 1,
        Decimal  = 2,
        Date     = 3,
        Boolean  = 4,
        Bytes    = 5,
        Xml      = 6,
        None     = 7,
        Invalid  = 8,
        Incoming = 9,
        Object   = 10,
        Array    = 11,
        File     = 12,
        Table    = 13,
        ORIGIN   = 14
    }
}
