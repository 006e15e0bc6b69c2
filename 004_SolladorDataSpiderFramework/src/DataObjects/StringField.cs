/*
 * A string field whose Expression returns and stores the value unchanged, including null or empty
 * text.
 */
namespace Sollador.DataSpider.Framework.DataObjects
{
    public class StringField : Field<string>
    {
        public StringField(string name, string defaultValue) : base(name, defaultValue)
        {
        }

        public override string Expression
        {
            get { return this.TypedValue; }
            set { this.TypedValue = value; }
        }
    }
}
