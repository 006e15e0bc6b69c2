/*
 * An int field whose Expression is ToString and int.Parse; text that isn't an int, or overflows,
 * throws.
 */
namespace Sollador.DataSpider.Framework.DataObjects
{
    public class IntField : Field<int>
    {
        public IntField(string name, int defaultValue) : base(name, defaultValue)
        {
        }

        public override string Expression
        {
            get { return this.TypedValue.ToString(); }
            set { this.TypedValue = int.Parse(value); }
        }
    }
}
