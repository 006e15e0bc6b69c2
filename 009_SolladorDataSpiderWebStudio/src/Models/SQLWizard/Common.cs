/*
 * Enumerations used by the SQL wizard: condition operators, add or edit mode, join kinds,
 * statement kinds and wizard mode.
 */
namespace Sollador.DataSpider.WebStudio.Models.SQLWizard
{

    public enum ConditionMode
    {
        None,
        EqualTo,
        NotEqualTo,
        GreaterThan,
        LessThan,
        GreaterThanOrEqualTo,
        LessThanOrEqualTo
    }

    public enum EditMode
    {
        Add,
        Edit
    }

    public enum JoinMode
    {
        /// <summary>
        /// Starts at 1, so a default JoinMode value of 0 matches no named member.
        /// </summary>
        Inner = 1,
        LeftOuter,
        RightOuter
    }

    public enum StatementType
    {
        Select = 10,
        Insert,
        Update,
        Delete
    }

    public enum WizardMode
    {
        Read,
        Write,
        InParameter
    }
}
