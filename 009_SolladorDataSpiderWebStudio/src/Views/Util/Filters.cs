/*
 * Builds the filter string for file dialogs by mapping each Filter to its "description|pattern"
 * pair and joining the pairs with "|".
 */
using System.Collections.Generic;

using System.Text;

namespace Sollador.DataSpider.WebStudio.Views.Util
{
    public static class Filters
    {
        private static readonly Dictionary<Filter, string> filterDictionary;

        static Filters() {
            filterDictionary = new Dictionary<Filter, string>();
            filterDictionary[Filter.AllFiles] = "All Files (*.*)|*.*";
            filterDictionary[Filter.ZipFiles] = "Zip Files (*.zip)|*.zip";
            filterDictionary[Filter.XmlFiles] = "Xml Files (*.xml)|*.xml";
        }

        public static string ToFilterString(params Filter[] filters)
        {
            if (filters == null || filters.Length == 0) {
                // Null or empty input becomes one entry holding the enum's default value, which
                // must be a dictionary key or the lookup throws.
                filters = new Filter[1];
            }

            StringBuilder builder = new StringBuilder();
            for (int i = 0, imax = filters.Length; i < imax; i++) {
                // Example: ZipFiles, XmlFiles gives "Zip Files (*.zip)|*.zip|Xml Files
                // (*.xml)|*.xml"; a Filter missing from the dictionary throws
                // KeyNotFoundException.
                builder.Append(filterDictionary[filters[i]]);
                if ((i != filters.Length - 1)) {
                    builder.Append("|");
                }
            }
            return builder.ToString();
        }
    }
}
