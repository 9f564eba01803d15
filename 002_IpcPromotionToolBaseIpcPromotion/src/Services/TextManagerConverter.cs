/*
 * Converts the text-module keys a user picks into language codes and text-type names, and converts
 * language codes back into language names. A language key goes through GetLanguageFromUserText to
 * an ISO code, and GetLanguageFromIsoLanguageCode turns that code into "German" or "English".
 * Text-type keys become "Product" or "Program". The two user-text conversions throw
 * ArgumentException for any unknown key, including null, while the ISO conversion accepts every
 * code.
 */
using System;

namespace IpcPromotionTool.Base.IpcPromotionTool.Services
{
    public class TextManagerConverter
    {
        public struct UserText
        {
            public const string ProductTexts = "TextModule.ProductText";
            public const string ProgramTexts = "TextModule.ProgramText";
            public const string German = "TextModule.BaseLanguage.German" ;
            public const string English = "TextModule.BaseLanguage.English";
        }

        public struct TextLanguage
        {
            public const string German = "German";
            public const string English = "English";
            public const string Translation = "Translation";
        }

        public struct CapdXmlText
        {
            public const string EnglishIsoLanguageCode = "en";
            public const string GermanIsoLanguageCode = "de";

        }

        /// <summary>
        /// Example: "TextModule.BaseLanguage.German" gives "de"; the match is exact and
        /// case-sensitive.
        /// </summary>
        public static string GetLanguageFromUserText(string languageAsUserText)
        {
            switch (languageAsUserText)
            {
                case UserText.German:
                    return CapdXmlText.GermanIsoLanguageCode;

                case UserText.English:
                    return CapdXmlText.EnglishIsoLanguageCode;

                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Any code other than "en" or "de", such as "fr" or null, gives "Translation" instead of
        /// an error.
        /// </summary>
        public static string GetLanguageFromIsoLanguageCode(string isoLanguageCode)
        {
            switch (isoLanguageCode)
            {
                case CapdXmlText.EnglishIsoLanguageCode:
                    return TextLanguage.English;

                case CapdXmlText.GermanIsoLanguageCode:
                    return TextLanguage.German;

                default:
                    return TextLanguage.Translation;
            }
        }

        /// <summary>
        /// Example: "TextModule.ProgramText" gives "Program".
        /// </summary>
        public static string GetTextTypeFromUserText(string textTypeAsUserText)
        {
            switch (textTypeAsUserText)
            {
                case UserText.ProductTexts:
                    return "Product";

                case UserText.ProgramTexts:
                    return "Program";

                default:
                    throw new ArgumentException();
            }
        }


    }
}
