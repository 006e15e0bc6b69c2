/*
 * Lists XML schema value types, numbered implicitly from BYTE (0) to BYTEARRAY (10).
 */
namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema {
    public enum XmlSchemaDataType {
        BYTE,
        SHORT,
        INT,
        LONG,
        FLOAT,
        DOUBLE,
        BIG_DECIMAL,
        BOOLEAN,
        STRING,
        DATE,
        BYTEARRAY
    }
}
