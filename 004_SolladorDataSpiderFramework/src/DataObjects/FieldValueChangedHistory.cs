/*
 * Undoes or redoes one field change by writing the event's old or new value back through
 * IField.Value; UndoManager suppresses recording while it does so.
 */
namespace Sollador.DataSpider.Framework.DataObjects
{
    public class FieldValueChangedHistory : History
    {
        public FieldValueChangedHistory(IField field, FieldValueChangedEventArgs args)
        {
            this.field = field;
            this.args = args;
        }

        public void Undo()
        {
            field.Value = args.OldValue;
        }

        public void Redo()
        {
            field.Value = args.NewValue;
        }

		private readonly IField field;
        private readonly FieldValueChangedEventArgs args;
    }
}
