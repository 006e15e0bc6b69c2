/*
 * A field holding a List whose entries are changed in place. AddEntry, RemoveAt and the indexer
 * snapshot the list, change it, raise Added, Removed or Updated with the index, then report the
 * snapshot and the live list as old and new value through NotifyFieldValueChange. Expression turns
 * the whole list into one comma-separated string and back, quoting entries when a subclass sets
 * RequireQuat; subclasses convert single entries.
 */
using System;
using System.Text;
using System.Collections.Generic;

using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.Framework.DataObjects
{
    public abstract class ListField<TType> : Field<List<TType>>, IListField
    {
        public event EventHandler<ListFieldValueChangedEventArgs> Added
        {
            add { this.added += value; }
            remove { this.added -= value; }
        }
        public event EventHandler<ListFieldValueChangedEventArgs> Removed
        {
            add { this.removed += value; }
            remove { this.removed -= value; }
        }
        public event EventHandler<ListFieldValueChangedEventArgs> Updated
        {
            add { this.updated += value; }
            remove { this.updated -= value; }
        }

        /// <summary>
        /// Each starts with an empty delegate so the events can be raised with no subscribers.
        /// </summary>
        EventHandler<ListFieldValueChangedEventArgs> added = delegate { };
        EventHandler<ListFieldValueChangedEventArgs> removed = delegate { };
        EventHandler<ListFieldValueChangedEventArgs> updated = delegate { };

        public ListField(string name) : base(name, new List<TType>())
        {
        }

        public int Count
        {
            get { return this.TypedValue.Count; }
        }

        /// <summary>
        /// Splits quoted text: each entry starts with a quote, a doubled quote inside is one
        /// literal quote, and a closing quote must be followed by a comma or the end; for example
        /// "a""b","c" yields a"b and c.
        /// </summary>
        private class MiniParser
        {
            private readonly string text;

            public MiniParser(string text)
            {
                this.text = text;
            }
            public IEnumerator<string> GetEnumerator()
            {
                if (string.IsNullOrEmpty(text))
                    yield break;

                StringBuilder entry = new StringBuilder();
                ParserState state = ParserState.BeginEntry;

                for (int i=0;i<text.Length;i++)
                {
                    char c = text[i];

                    switch (state)
                    {
                        case ParserState.BeginEntry:
                            if (c != '"')
                                throw new ArgumentException();

                            state = ParserState.Reading;
                            continue;

                        case ParserState.Reading:
                            if (c == '"')
                                state = ParserState.OnQuat;
                            else
                                entry.Append(c);

                            continue;

                        // A quote right after a closing quote was an escaped quote, so it is kept
                        // and reading continues.
                        case ParserState.OnQuat:
                            if (c == ',')
                            {
                                yield return entry.ToString();
                                entry.Remove(0, entry.Length);
                                state = ParserState.BeginEntry;
                            }
                            else if (c == '"')
                            {
                                entry.Append(c);
                                state = ParserState.Reading;
                            }
                            else
                            {
                                throw new ArgumentException();
                            }

                            break;
                    }
                }

                // Ending anywhere but right after a closing quote, as with an unclosed entry or a
                // trailing comma, throws ArgumentException.
                if (text.Length > 0 && state != ParserState.OnQuat)
                    throw new ArgumentException();

                // The last entry is always yielded, so the text "" gives one empty string.
                if (entry.Length > 0)
                    yield return entry.ToString();
                else
                    yield return "";
            }

            enum ParserState
            {
                BeginEntry,
                Reading,
                OnQuat
            }
        }

        public override string Expression
        {
            get
            {
                StringBuilder expression = new StringBuilder();

                foreach (TType entry in TypedValue)
                {
                    // The quoted form wraps each entry and doubles its quotes: entries a and x"y
                    // become "a","x""y".
                    if(this.RequireQuat)
                        expression.Append('"').Append(this.GetEntryExpression(entry).Replace("\"", "\"\"")).Append("\",");
                    else
                        expression.Append(this.GetEntryExpression(entry).Replace("\"", "\"\"")).Append(",");
                }

                // Drops the trailing comma; an empty list gives an empty string.
                if (expression.Length > 0)
                    expression.Remove(expression.Length - 1, 1);

                return expression.ToString();
            }
            set
            {
                // The list is cleared first, so null or empty text leaves it empty; entries are
                // added directly, raising no Added events.
                TypedValue.Clear();

                if (string.IsNullOrEmpty(value)) return;

                if (this.RequireQuat)
                {
                    foreach (string entry in new MiniParser(value))
                    {
                        TypedValue.Add(this.ParseEntry(entry));
                    }
                }
                else
                {
                    // Without quoting, text is split at every comma, so a,,b gives three entries,
                    // the middle one parsed from an empty string.
                    Array.ForEach(
                        value.Split(','),
                        (entry) =>
                        {
                            TypedValue.Add(this.ParseEntry(entry));
                        }
                    );
                }
            }
        }

        public void AddEntry(TType entry)
        {
            // A copy is needed because the live list is about to change and is itself passed as
            // the new value.
            var oldValue = new List<TType>(this.TypedValue);

            this.TypedValue.Add(entry);

            this.added(this, new ListFieldValueChangedEventArgs(this.Name, ListFieldValueChangedEventType.Added, this.TypedValue.Count - 1, null, entry));

            this.NotifyFieldValueChange(oldValue, TypedValue);
        }

        public void AddEntryExpression(string expression)
        {
            this.AddEntry(this.ParseEntry(expression));
        }

        public void RemoveEntry(TType entry)
        {
            // Only the first equal entry is removed; an entry not found is ignored.
            int index = this.TypedValue.IndexOf(entry);
            if (index != -1)
                this.RemoveAt(index);
        }

        public void RemoveAt(int index)
        {
            var oldValue = new List<TType>(this.TypedValue);

            // An index out of range throws here, before the list changes or any event fires.
            TType entry = this.TypedValue[index];
            this.TypedValue.RemoveAt(index);

            this.removed(this, new ListFieldValueChangedEventArgs(this.Name, ListFieldValueChangedEventType.Removed, index, null, entry));
            this.NotifyFieldValueChange(oldValue, TypedValue);
        }

        /// <summary>
        /// Clears without raising Removed or a field change.
        /// </summary>
        public void Clear()
        {
            this.TypedValue.Clear();
        }

        public int IndexOf(TType item)
        {
            return this.TypedValue.IndexOf(item);
        }

        public string[] GetEntryExpressions()
        {
            return ArrayUtil.Convert(this.TypedValue, entry => this.GetEntryExpression(entry));
        }

        public TType this[int index]
        {
            get
            {
                return this.TypedValue[index];
            }
            set
            {
                // Setting an entry equal to the current one by Equals raises nothing.
                if (!this.TypedValue[index].Equals(value))
                {
                    var oldValue = new List<TType>(this.TypedValue);

                    TType old = TypedValue[index];
                    this.TypedValue[index] = value;

                    this.updated(this, new ListFieldValueChangedEventArgs(this.Name, ListFieldValueChangedEventType.Updated, index, old, TypedValue[index]));
                    this.NotifyFieldValueChange(oldValue, this.TypedValue);
                }
            }
        }

        public override IField Copy()
        {
            ListField<TType> field = (ListField<TType>)base.Copy();
            // The copy gets its own list with the same entries, so later adds and removes on
            // either field don't affect the other.
            field.TypedValue = new List<TType>();

            foreach (TType entry in this.TypedValue)
                field.TypedValue.Add(entry);

            return field;
        }

		#region [ Backing Field Overrides ]

		/// <summary>
		/// Subclasses convert one entry to text and back; these drive Expression,
		/// AddEntryExpression and GetEntryExpressions.
		/// </summary>
		public abstract string GetEntryExpression(TType entry);
		public abstract TType ParseEntry(string expression);

		/// <summary>
		/// True selects the quoted format parsed by MiniParser, false the plain comma split.
		/// </summary>
		public abstract bool RequireQuat { get; }

		#endregion
    }
}
