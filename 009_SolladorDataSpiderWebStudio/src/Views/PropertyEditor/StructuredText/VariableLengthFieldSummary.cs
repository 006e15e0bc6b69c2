/*
 * Presents a variable-length field's name, data type and one extra value column, reading each from
 * the wrapped StructuredField on every get. SingleVariableLengthFieldSummary adds no members and
 * differs only in its type.
 */
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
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
            get { return this.field.Name; }
        }

        public ITreeNode Node
        {
            get { return this.field; }
        }

        public string DataTypeName
        {
            get { return this.field.DataType.DisplayString; }
        }

        /// <summary>
        /// Only two data types have a value to show: a Tag field shows its tag text and a Date
        /// field shows its date format. Every other type gives an empty string, not null.
        /// </summary>
        public string Value
        {
            get
            {
                if (this.field.DataType == DataType.Tag)
                {
                    return this.field.Tag;
                }
                if (this.field.DataType == DataType.Date)
                {
                    return this.field.DateFormat;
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
