namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
    /// <summary>
    /// Names the schema parser and serializer use for the XML Schema namespace and the adapter
    /// namespace ("ds") that carries comment, predicate and type annotations.
    /// </summary>
    public static class Constant
    {
        public const string XSDNamespaceURI = "http://www.w3.org/2001/XMLSchema";
        public const string DSNamespaceURI = "http://www.sollador.com/DataSpider2.0/Adapter";
        public const string DSNamePrefix = "ds";
        public const string XmlnsAttribute = "xmlns";
    }
}
