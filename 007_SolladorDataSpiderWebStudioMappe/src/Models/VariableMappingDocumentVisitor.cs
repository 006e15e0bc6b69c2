/*
 * Provides paired Visit and Leave callbacks for adapter and argument XElements, declared apart
 * from MappingDocumentVisitor.
 */
using System.Xml.Linq;

namespace Sollador.DataSpider.WebStudio.Mapper.Models {
    public interface VariableMappingDocumentVisitor {
        void VisitAdapter(XElement adapter);

        void LeaveAdapter(XElement adapter);

        void VisitArgument(XElement argumentElement);

        void LeaveArgument(XElement argumentElement);
    }
}
