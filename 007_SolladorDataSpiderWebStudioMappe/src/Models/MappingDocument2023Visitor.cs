/*
 * Adds paired Visit and Leave callbacks for the mapping element and for indexed output links to
 * MappingDocumentVisitor.
 */
using System.Xml.Linq;

namespace Sollador.DataSpider.WebStudio.Mapper.Models {
    public interface MappingDocument2023Visitor : MappingDocumentVisitor {
        void VisitMapping(XElement mapping);

        void LeaveMapping(XElement mapping);

        void VisitOutputLink(XElement outputLinks, int index);

        void LeaveOutputLink(XElement outputLinks, int index);
    }
}
