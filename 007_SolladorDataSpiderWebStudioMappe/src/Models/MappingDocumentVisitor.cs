/*
 * Callback contract for walking a mapping document's XML. Each kind of XElement has a Visit method
 * paired with a Leave method, so an implementer can keep state from entering an element until
 * leaving it. The kinds are layer, input, input and output elements, namespace declarations,
 * handlers, attributes, variables, virtual, logic, field, property, ref and link. The link
 * callbacks also receive an integer index.
 */
using System.Xml.Linq;

namespace Sollador.DataSpider.WebStudio.Mapper.Models {
    public interface MappingDocumentVisitor {
        void VisitLayer(XElement layer);

        void LeaveLayer(XElement layer);

        void VisitInput(XElement input);

        void LeaveInput(XElement input);

        void VisitInputElement(XElement element);

        void LeaveInputElement(XElement element);

        void VisitOutputElement(XElement element);

        void LeaveOutputElement(XElement element);

        void VisitInputNamespaceDeclaration(XElement namespaceDeclaration);

        void LeaveInputNamespaceDeclaration(XElement namespaceDeclaration);

        void VisitOutputNamespaceDeclaration(XElement namespaceDeclaration);

        void LeaveOutputNamespaceDeclaration(XElement namespaceDeclaration);

        void VisitInputHandler(XElement element);

        /// <summary>
        /// This is the Leave counterpart of VisitInputHandler, and implementers must use exactly
        /// this name.
        /// </summary>
        void LeaveInputHanelr(XElement element);

        void VisitOutputHandler(XElement element);

        void LeaveOutputHandler(XElement element);

        void VisitInputAttribute(XElement attribute);

        void LeaveInputAttribute(XElement attribute);

        void VisitOutputAttribute(XElement attribute);

        void LeaveOutputAttribute(XElement attribute);

        void VisitOutputVariable(XElement outputVariable);
        void LeaveOutputVariable(XElement outputVariable);

        void VisitVirtual(XElement virtualElement);

        void LeaveVirtual(XElement virtualElement);

        void VisitLogic(XElement logic);

        /// <summary>
        /// This is the only member without an XElement argument, so any state it needs must come
        /// from what the implementer kept in earlier calls such as VisitLogic.
        /// </summary>
        void ConfigureLogic();

        void LeaveLogic(XElement logic);

        void VisitField(XElement field);

        void LeaveField(XElement field);

        void VisitProperty(XElement property);

        void LeaveProperty(XElement property);

        void VisitVariable(XElement variable);

        void LeaveVariable(XElement variable);

        void VisitRef(XElement refElement);

        void LeaveRef(XElement refElement);

        void VisitLink(XElement link, int index);

        void LeaveLink(XElement link, int index);
    }
}
