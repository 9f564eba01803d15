/*
 * Tests for the locale component. Switching the current culture raises a changing event before a
 * changed one and sets the thread cultures. Only cultures with program texts count as installed,
 * and the start culture comes from the system language or falls back to English. Both tests
 * restore English at the end so that later tests see a known culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Cyravex.Base.Locale;
using Cyravex.Base.Services.Resources;
using Xunit;

namespace Cyravex.Base.Tests
{
    public class LocaleTests
    {
        [Fact]
        public void SwitchingTheCulture_RaisesChangingBeforeChanged_AndSwitchesTheThread()
        {
            var locale = new LocaleAppComponent(Env.Locator.GetInstance<IXmlResourceService>());
            // English is set before the handlers are attached, so this assignment is not recorded
            // and the switch below is a real change.
            locale.CurrentCulture = new CultureInfo("en");
            var events = new List<string>();
            locale.CultureChanging += culture => events.Add($"changing {culture} from {locale.CurrentCulture}");
            locale.CultureChanged += culture => events.Add($"changed {culture}, thread {Thread.CurrentThread.CurrentCulture} {Thread.CurrentThread.CurrentUICulture}");
            try
            {
                locale.CurrentCulture = new CultureInfo("de");
                // Setting the same culture again raises no events, and neither does changing the
                // preview culture. Only the first switch appears in the list.
                locale.CurrentCulture = new CultureInfo("de");
                locale.CurrentCulturePreview = new CultureInfo("en");

                // The changing event still sees the old culture as current. When changed fires,
                // the thread culture is the specific "de-DE" while the UI culture is the neutral
                // "de".
                Assert.Equal(new[] { "changing de from en", "changed de, thread de-DE de" }, events);
                Assert.Equal("en", locale.CurrentCulturePreview.Name);
            }
            finally
            {
                locale.CurrentCulture = new CultureInfo("en");
            }
        }

        [Fact]
        public void OnlyCulturesWithProgramTextsAreInstalled_AndTheSystemLanguageFallsBackToEnglish()
        {
            // The data folder holds the program texts in German and English.
            var locale = new LocaleAppComponent(Env.Locator.GetInstance<IXmlResourceService>());
            try
            {
                // Seven cultures are supported, but only German and English have texts, so the
                // preview and installed lists hold just those two.
                Assert.Equal(new[] { "de", "en", "es", "fr", "it", "ru", "zh" }, locale.SupportedCultures.Select(culture => culture.Name));
                Assert.Equal(new[] { "de", "en" }, locale.SupportedCulturesPreview.Select(culture => culture.Name));
                Assert.Equal(new[] { "de", "en" }, locale.InstalledCultures.Select(culture => culture.Name));

                var system = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;
                // The start culture is the system language when that language is installed, and
                // English otherwise.
                Assert.Equal(system == "de" ? "de" : "en", locale.CurrentCulture.Name);
                Assert.Equal(system == "de" ? "de" : "en", locale.CurrentCulturePreview.Name);
            }
            finally
            {
                locale.CurrentCulture = new CultureInfo("en");
            }
        }
    }
}
