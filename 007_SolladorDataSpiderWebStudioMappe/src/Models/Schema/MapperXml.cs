/*
 * Holds two string constants used as XML namespace URIs, including the standard XML Schema
 * namespace.
 */
namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
    public class MapperXml
    {
        public const string NamespaceXmlSchema = "http://www.w3.org/2001/XMLSchema";

        public const string NamespaceDataSpiderAdapter = "http://www.vendor.example/DataSpider2.0/Adapter";
    }
}
