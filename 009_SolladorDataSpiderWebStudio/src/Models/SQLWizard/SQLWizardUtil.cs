/*
 * Static helpers for the SQL wizard: they list and look up tables by their
 * TableNameWithAliasBracket label, and use regular expressions to test or strip single quotes and
 * to detect parameter markers in strings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sollador.DataSpider.WebStudio.Models.SQLWizard
{
    public static class SQLWizardUtil
    {
        public static List<string> CreateTableNameOptions(List<TableInfo> tableList)
        {
            // A null list yields an empty list rather than null.
            if(tableList == null)
            {
                return new List<string>();
            }
            return new List<string>(
                tableList.Select(item => item.TableNameWithAliasBracket));
        }

        public static TableInfo SearchTableListWithAliasBracket(IEnumerable<TableInfo> tableList,
            string searchText)
        {
            // Returns the first table whose bracketed label equals searchText exactly, or default
            // when none matches.
            return tableList.FirstOrDefault(item => item.TableNameWithAliasBracket == searchText);
        }

        #region 文字列処理

        public static Match MatchRegex(string regexstr, string value)
        {
            Regex r = new Regex(regexstr);
            return r.Match(value);
        }

        public static string QuoteString(string value)
        {
            return "'" + value + "'";
        }

        public static string RemoveQuotes(string value)
        {
            Match match = MatchRegex("^'.*?'$", value);
            if (!match.Success)
            {
                return value;
            }
            // The pattern is anchored at ^, so match.Index is 0 and the substring drops only the
            // outer quotes: "'abc'" becomes "abc", and "abc" is returned unchanged.
            return match.Value.Substring(match.Index + 1, match.Length - 2);
        }

        public static bool IsQuoted(string value)
        {
            return MatchRegex("^'.*?'$", value).Success;
        }

        public static bool IsSQLParameter(string value)
        {
            // True when "?{", at least one character and "}" appear anywhere in the value, so "id
            // = ?{p1}" matches and "?{}" does not.
            return MatchRegex("\\?\\{.+?\\}", value).Success;
        }

        #endregion
    }
}
