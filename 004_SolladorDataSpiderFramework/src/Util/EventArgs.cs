/*
 * Generic EventArgs subclasses that carry one or two typed, read-only payload values. The values
 * are fixed in the constructor, so events can pass data without a dedicated args class.
 */
using System;

namespace Sollador.DataSpider.Framework.Util
{
    public class EventArgs<TArg> : EventArgs
    {
        private readonly TArg arg;

        public EventArgs(TArg arg)
        {
            this.arg = arg;
        }

        public TArg Arg
        {
            get { return arg; }
        }
    }

    public class EventArgs<TArg1, TArg2> : EventArgs
    {
        private readonly TArg1 arg1;
        private readonly TArg2 arg2;

        public EventArgs(TArg1 arg1, TArg2 arg2)
        {
            this.arg1 = arg1;
            this.arg2 = arg2;
        }

        public TArg1 Arg1
        {
            get { return arg1; }
        }

        public TArg2 Arg2
        {
            get { return arg2; }
        }
    }
}
