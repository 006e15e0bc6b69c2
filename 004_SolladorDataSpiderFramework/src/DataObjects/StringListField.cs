/*
 * A list of strings where each entry is its own expression; RequireQuat is true, so Expression
 * uses the quoted, comma-separated form.
 */
namespace Sollador.DataSpider.Framework.DataObjects
{
    public class StringListField : ListField<string>
    {
        public StringListField(string name) : base(name)
        {
        }

		public override string GetEntryExpression(string entry)
		{
			return entry;
		}

		public override string ParseEntry(string expression)
		{
			return expression;
		}

		public override bool RequireQuat
		{
			get { return true; }
		}
    }
}
