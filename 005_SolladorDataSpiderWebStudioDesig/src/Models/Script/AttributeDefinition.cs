/*
 * Pairs an attribute type with a field object. Both are fixed at construction and exposed
 * read-only, and neither argument is checked, so either may be null.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class AttributeDefinition
    {
        #region Constructors

        public AttributeDefinition(AttributeType type, Framework.DataObjects.IField field)
        {
            this.type = type;
            this.field = field;
        }

        #endregion
        #region Properties

        private readonly AttributeType type;
        public AttributeType Type
        {
            get { return this.type; }
        }

        private readonly Framework.DataObjects.IField field;
        public Framework.DataObjects.IField Field
        {
            get { return this.field; }
        }

        #endregion
    }
}
