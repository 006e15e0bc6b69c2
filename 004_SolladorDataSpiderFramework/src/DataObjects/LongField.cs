/*
 * A long field whose Expression is ToString and long.Parse; non-numeric or out-of-range text
 * throws on parse.
 */
namespace Sollador.DataSpider.Framework.DataObjects
{
    public class LongField : Field<long>
    {
        public LongField(string name, long defaultValue) : base(name, defaultValue)
        {
        }

        public override string Expression
        {
            get { return this.TypedValue.ToString(); }
            set { this.TypedValue = long.Parse(value); }
        }
    }
}
