namespace Sollador.DataSpider.WebStudio.Models.Calendar
{
    public partial class HolidayPattern
    {
        /// <summary>
        /// How a periodic holiday falls in its month: a DateDefinition or a DayOfWeekDefinition.
        /// </summary>
        public interface IPatternDefinition
        {
        }
    }

    public partial class HolidaySpan
    {
        /// <summary>
        /// When a repeated holiday stops: a Repetition count or an EndDate.
        /// </summary>
        public interface IEndCondition
        {
        }
    }
}
