/*
 * Persists the chosen UI language under one isolated storage settings key and applies it to the
 * current thread. Save stores a language's Value; Restore reads it back and sets both
 * CurrentCulture and CurrentUICulture. Init must run before AvailableLanguages or
 * GetUserLanguageIndex are used, because it builds the shared langs array.
 */
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Threading;

using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Views
{
    public class UserLanguageManager
    {
        private static UserLanguage[] langs;
        private static readonly string Key = "userLanguage";

        public static void Save(UserLanguage lang) {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            settings[Key] = lang.Value;
            settings.Save();
        }

        public static void Restore() {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            // The cast expects the string written by Save under the same key.
            string value = (string) settings[Key];
            CultureInfo culture = null;
            switch (value) {
                case "en" :
                    culture = CultureInfo.InvariantCulture;
                    break;
                case "ja" :
                    culture = new CultureInfo("ja-JP");
                    break;
                // Any other value, including null, falls back to the invariant culture, the same
                // one "en" gives.
                default :
                    culture = CultureInfo.InvariantCulture;
                    break;
            }
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }

        public static UserLanguage[] AvailableLanguages
        {
            get { return langs; }
        }

        public static int GetUserLanguageIndex()
        {
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentUICulture;
            // langs is null until Init runs. Example: with langs [English, Japanese] and UI
            // culture ja-JP, CultureInfo.Equals matches Japanese and the method returns 1.
            for (int i = 0, imax = langs.Length; i < imax; i++) {
                UserLanguage lang = langs[i];
                if (cultureInfo.Equals(lang.Culture)) {
                    return i;
                }
            }
            // An unmatched culture yields the first entry, which Init made the language for the
            // culture current at that time.
            return 0;
        }

        public static void Init()
        {
            // Any non-invariant UI culture, not only Japanese, puts Japanese first.
            langs = Thread.CurrentThread.CurrentUICulture.Equals(CultureInfo.InvariantCulture) ?
                        new[] { UserLanguage.English, UserLanguage.Japanese } : new[] { UserLanguage.Japanese, UserLanguage.English };
        }
    }
}
