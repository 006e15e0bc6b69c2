/*
 * A double field whose Expression is ToString and double.Parse of the value, both using the
 * current culture; bad text throws.
 */
namespace Sollador.DataSpider.Framework.DataObjects
{
    public class DoubleField : Field<double>
    {
        public DoubleField(string name, double defaultValue) : base(name, defaultValue)
        {
        }

        public override string Expression
        {
            get { return this.TypedValue.ToString(); }
            set { this.TypedValue = double.Parse(value); }
        }
    }
}
