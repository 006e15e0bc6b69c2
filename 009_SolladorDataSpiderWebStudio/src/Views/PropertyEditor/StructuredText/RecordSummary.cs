/*
 * Summarizes a record under its own name; the base constructor rejects a blank record name.
 */
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class RecordSummary : RepeatableSummary
    {
        public RecordSummary(StructuredRecord record)
            : base(record.Name, record)
        { }
    }
}
