/*
 * Fixed list of date patterns with $-prefixed fields in date-only, slash-separated and date-time
 * groups; Options returns a fresh copy on every call, so callers cannot alter the shared array.
 */
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
	public static class DateFormatOption
	{
		private static readonly string[] options = 
			{
				"$yy$MM$dd"
				, "$yyyy$MM$dd"
				, "$MM$dd$yy"
				, "$MM$dd$yyyy"

				, "$yy/$MM/$dd"
				, "$yyyy/$MM/$dd"
				, "$MM/$dd/$yy"
				, "$MM/$dd/$yyyy"

				, "$yy/$MM/$dd $HH:$mm:$ss"
				, "$yyyy/$MM/$dd $HH:$mm:$ss"
				, "$MM/$dd/$yy $HH:$mm:$ss"
				, "$MM/$dd/$yyyy $HH:$mm:$ss"
			};

		public static string[] Options
		{
			get { return (string[])options.Clone(); }
		}
	}
}
