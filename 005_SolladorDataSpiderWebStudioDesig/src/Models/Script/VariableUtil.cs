/*
 * Reports whether a non-null, non-empty string contains a "${...}" placeholder with at least one
 * character between the braces.
 */
using System.Text.RegularExpressions;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class VariableUtil
    {
        public static bool IsVariableIncluded(string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.Match(value, @".*\$\{.+\}.*").Success;
        }
    }
}
