/*
 * Compares two strings while treating the line-break styles CRLF, a lone CR and LF as equal. Both
 * strings are first normalized so that every line break becomes LF, and then compared with
 * ordinary string equality.
 */
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Models.PropertyConstraints
{
    public class PropertyConstraintUtil
    {
        /// <summary>
        /// 改行コードが違うだけの場合はtrueになる
        /// </summary>
        public static bool MatchesIgnoreReturnCode(string value1, string value2)
        {
            // Two nulls compare equal. A null and a non-null string never do, because
            // normalization keeps null as null.
            return NormalizeStringIgnoreReturnCode(value1) == NormalizeStringIgnoreReturnCode(value2);
        }

        private static string NormalizeStringIgnoreReturnCode(string value)
        {
            if (value == null)
            {
                return null;
            }

            var result = new List<char>();

            var chars = value.ToCharArray();
            for (int i = 0, size = chars.Length; i < size; i++)
            {
                var c = chars[i];

                if (c == '\r')
                {
                    // A CR followed by LF collapses into one LF by skipping the LF, and a lone or
                    // trailing CR also becomes LF. For example, "a\r\nb\rc" becomes "a\nb\nc".
                    if (i != size - 1 && chars[i + 1] == '\n')
                    {
                        i++;
                    }
                    result.Add('\n');
                }
                else
                {
                    result.Add(c);
                }
            }

            return new string(result.ToArray());
        }
    }
}
