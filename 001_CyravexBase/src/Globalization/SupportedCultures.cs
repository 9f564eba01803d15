/*
 * Lists the seven two-letter language codes the application supports and builds CultureInfo
 * objects from them, with English as the fallback and German as the second fallback. The string
 * list is the single source: both methods that produce cultures enumerate it in its order.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Cyravex.Base.Globalization
{
    public struct SupportedCultures
    {
        public const string German = "de";
        public const string English = "en";
        public const string Spanish = "es";
        public const string French = "fr";
        public const string Italian = "it";
        public const string Russian = "ru";
        public const string Chinese = "zh";

        public const string Fallback = English;
        public const string FallbackFallback = German;

        /// <summary>
        /// Created once at type initialization, so all callers share these neutral cultures.
        /// </summary>
        public static readonly CultureInfo FallbackCulture = new CultureInfo(Fallback);
        public static readonly CultureInfo FallbackFallbackCulture = new CultureInfo(FallbackFallback);

        public static readonly string SiemensDe = "https://www.vendor-de.example/";
        public static readonly string SiemensCom = "https://www.vendor.example/";

        public static IEnumerable<CultureInfo> GetAll()
        {
            // The query is deferred, so each enumeration creates fresh CultureInfo objects in the
            // order German, English, Spanish, French, Italian, Russian, Chinese.
            return
                from language in GetAllAsString()
                select new CultureInfo(language);
        }

        public static string GetLanguageIsoCode(string language)
        {
            // Only German and Italian get their own region code; English, the other supported
            // codes, unknown text and null all fall to "en-US".
            switch (language)
            {
                case German:
                    return "de-DE";
                case Italian:
                    return "it-IT";
                case English:
                default:
                    return "en-US";
            }
        }

        /// <summary>
        /// Returns all cultures currently supported by IPC. Currently, this is German and English.
        /// </summary>
        /// <returns>All IPC supported cultures</returns>
        public static IEnumerable<CultureInfo> GetAllIpcCultures()
        {
            // Keeps only German and English from the full list, in that order.
            return from language in GetAllAsString()
                   where ( language == German || language == English)
                   select new CultureInfo(language);
        }

        public static IEnumerable<string> GetAllAsString()
        {
            yield return German;
            yield return English;
            yield return Spanish;
            yield return French;
            yield return Italian;
            yield return Russian;
            yield return Chinese;
        }
    }
}
