using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    /// <summary>
    /// Summary row for a field in a variable-length layout.
    /// </summary>
    public class VariableLengthFieldSummary : INodeSummary
    {
        readonly StructuredField field;

        public VariableLengthFieldSummary(StructuredField field)
        {
            Assert.NotNull(field, "StructuredField");

            this.field = field;
        }

        public string Name
        {
            get { return field.Name; }
        }

        public ITreeNode Node
        {
            get { return field; }
        }

        public string DataTypeName
        {
            get { return field.DataType.DisplayString; }
        }

        /// <summary>
        /// Only Tag and Date fields have a value column: the tag for Tag and the date format for
        /// Date. Every other data type shows an empty string.
        /// </summary>
        public string Value
        {
            get
            {
                if (field.DataType == DataType.Tag)
                {
                    return field.Tag;
                }
                if (field.DataType == DataType.Date)
                {
                    return field.DateFormat;
                }

                return string.Empty;
            }
        }
    }

    public class SingleVariableLengthFieldSummary : VariableLengthFieldSummary
    {
        public SingleVariableLengthFieldSummary(StructuredField field)
            : base(field)
        { }
    }
}
