/*
 * A field holding a DateTime: Tics and the long constructor use .NET ticks, while Expression
 * converts to and from a Java time number through DateTimeUtil, written and parsed as a decimal
 * long; non-numeric text makes Int64.Parse throw.
 */
using System;

using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.Framework.DataObjects
{
    public class DateTimeField : Field<DateTime>
    {
        public DateTimeField(string name, DateTime defaultValue)
            : base(name, defaultValue)
        {
        }

        public DateTimeField(string name, long defaultValue)
            : base(name, new DateTime(defaultValue))
        {
        }

        public long Tics
        {
            get { return TypedValue.Ticks; }
			set { TypedValue = new DateTime(value); }
        }

        public override string Expression {
            get { return DateTimeUtil.ToJavaTime(TypedValue).ToString(); }
            set { TypedValue = DateTimeUtil.FromJavaTime(Int64.Parse(value)); }
        }
	}
}
