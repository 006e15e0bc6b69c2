/*
 * Holds one selectable UI language: a display name, the short code saved in settings, and the
 * culture to apply; English and Japanese are the two predefined instances.
 */
using System.Globalization;
using System.IO.IsolatedStorage;

using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Views
{
    public class UserLanguage
    {
        /// <summary>
        /// English maps to the invariant culture, which UserLanguageManager compares against to
        /// order and find languages.
        /// </summary>
        public static readonly UserLanguage English = new UserLanguage(StudioStrings.English, "en", CultureInfo.InvariantCulture);
        public static readonly UserLanguage Japanese = new UserLanguage(StudioStrings.Japanese, "ja", new CultureInfo("ja-JP"));

        public UserLanguage(string name, string value, CultureInfo culture)
        {
            Name = name;
            Value = value;
            Culture = culture;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }

        public CultureInfo Culture { get; private set; }

    }
}
