/*
 * Carries a value as it was before a change and as it is after; both are set once by the
 * constructor and only read afterwards.
 */
using System;

namespace Sollador.DataSpider.Framework.Util
{
    /// <summary>
    /// Handler signature for events whose args carry old and new values of the same type T.
    /// </summary>
    public delegate void ValueChangedEventHandler<T>(object sender, ValueChangedEventArgs<T> e);

    /// <summary>
    /// Carries a value before and after a change.
    /// </summary>
    public class ValueChangedEventArgs<T> : EventArgs
    {
        private readonly T oldValue;
        private readonly T newValue;

        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        public T OldValue
        {
            get { return oldValue; }
        }

        public T NewValue
        {
            get { return newValue; }
        }
    }
}
