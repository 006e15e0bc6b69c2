/*
 * Presents a fixed-length field's name, data type, start point, length, justification and padding
 * for display, reading each value from the wrapped StructuredField on every get, so edits to the
 * field show without rebuilding the summary. The padding is turned into its localized label when
 * it matches one of the known paddings. SingleFixedLengthFieldSummary adds no members and differs
 * only in its type.
 */
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class FixedLengthFieldSummary : INodeSummary
    {
        readonly StructuredField field;

        public FixedLengthFieldSummary(StructuredField field)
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

        public int StartPoint
        {
            get { return this.field.StartPoint; }
        }
        
        public int Length
        {
            get { return this.field.Length; }
        }

        public string Justification
        {
            get { return this.field.Justification.DisplayString; }
        }

        public string PaddingChar
        {
            get
            {
                // Padding.IndexOf compares against display strings, so a match means the field
                // already holds a list label such as the Space label that NewField assigns;
                // IndexOf and Padding.Paddings enumerate in the same order, which is why the index
                // can be used on the list below.
                var index = Padding.IndexOf(this.field.Padding);
                if (index != -1)
                {
                    // Copies the enumeration into a list to index it, e.g. an index of 1 picks
                    // Zero, the second item yielded.
                    return new System.Collections.Generic.List<Padding>(Padding.Paddings)[index].DisplayString;
                }

                // Any other padding text, such as a directly entered character or a character
                // code, is shown exactly as stored.
                return this.field.Padding;
            }
        }
    }

    public class SingleFixedLengthFieldSummary : FixedLengthFieldSummary
    {
        public SingleFixedLengthFieldSummary(StructuredField field)
            : base(field)
        { }
    }
}
