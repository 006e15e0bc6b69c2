using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Sollador.DataSpider.WebStudio.Views;
using Xunit;

namespace WebStudio.Tests.Shell
{
    /// <summary>
    /// The start's choice of language: the language saved in the settings comes first (the start
    /// argument and then the invariant culture apply only when nothing is saved, in App); the login
    /// page lists the current language first. Run with the login tests, which read the same list.
    /// </summary>
    [Collection("StudioServer")]
    public class UserLanguageTests : IDisposable
    {
        private readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        private readonly CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;

        static UserLanguageTests()
        {
            // The settings file goes to a folder of the tests' own, not the user's.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "webstudio-shell-tests"));
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = uiCulture;
        }

        [Fact]
        public void TheSavedLanguageIsRestoredAndListedFirst()
        {
            UserLanguageManager.Save(UserLanguage.Japanese);
            UserLanguageManager.Restore();
            Assert.Equal(new CultureInfo("ja-JP"), Thread.CurrentThread.CurrentCulture);
            Assert.Equal(new CultureInfo("ja-JP"), Thread.CurrentThread.CurrentUICulture);

            UserLanguageManager.Init();
            Assert.Equal(new[] { UserLanguage.Japanese, UserLanguage.English }, UserLanguageManager.AvailableLanguages);
            Assert.Equal(0, UserLanguageManager.GetUserLanguageIndex());
        }

        [Fact]
        public void EnglishAndUnknownCodesRestoreTheInvariantCulture()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP");
            UserLanguageManager.Save(UserLanguage.English);
            UserLanguageManager.Restore();
            Assert.Equal(CultureInfo.InvariantCulture, Thread.CurrentThread.CurrentUICulture);

            Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP");
            UserLanguageManager.Save(new UserLanguage("Deutsch", "de", new CultureInfo("de-DE")));
            UserLanguageManager.Restore();
            Assert.Equal(CultureInfo.InvariantCulture, Thread.CurrentThread.CurrentCulture);
            Assert.Equal(CultureInfo.InvariantCulture, Thread.CurrentThread.CurrentUICulture);

            UserLanguageManager.Init();
            Assert.Equal(new[] { UserLanguage.English, UserLanguage.Japanese }, UserLanguageManager.AvailableLanguages);
        }

        [Fact]
        public void ALanguageThatIsNotListedSelectsTheFirstEntry()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP");
            UserLanguageManager.Init();
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
            Assert.Equal(0, UserLanguageManager.GetUserLanguageIndex());
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            Assert.Equal(1, UserLanguageManager.GetUserLanguageIndex());
        }
    }
}
