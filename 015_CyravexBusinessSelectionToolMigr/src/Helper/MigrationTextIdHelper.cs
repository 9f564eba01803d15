using System;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.SelectionTool.Business.Rules;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
    /// <summary>
    ///     Helper for texts with text ids
    /// </summary>
    public static class MigrationTextIdHelper
    {
        #region Methods
        
        /// <summary>
        ///     Format a text with article text and mlfb
        /// </summary>
        /// <param name="mlfb">Mlfb of the target article</param>
        /// <param name="productService">Product service</param>
        /// <param name="localeAppComponent">Locale component</param>
        /// <param name="localizedText">Resulting text</param>
        /// <returns>Localized text with article text + mlfb</returns>
        private static string FormatWithArticleTextMlfb(string mlfb, IProductService productService, ILocaleAppComponent localeAppComponent, string localizedText)
        {
            // With no mlfb, for example when the identifiable is not an Article, a placeholder is
            // returned instead of the unformatted text.
            if (string.IsNullOrEmpty(mlfb))
            {
                return "???";
            }

            try
            {
                // The culture comes from the locale component, so the article text follows the
                // current UI language.
                string articleText = productService.GetArticleText(mlfb, localeAppComponent.CurrentCulture, null);
                // Placeholder {0} receives the article text and {1} the mlfb.
                localizedText = string.Format(localizedText, articleText, mlfb);
            }
            catch (Exception ex)
            {
                // If lookup or formatting fails, the warning is logged and the text is returned
                // with its placeholders still in it.
                ServiceLocator.Current.GetInstance<ILogger>().Warning(ex, localizedText);
            }

            return localizedText;
        }

        /// <summary>
        ///     Get a localized text from a text id
        ///     Format it if it has involved object
        /// </summary>
        /// <param name="textId">TextId</param>
        /// <param name="involvedObjects">Objects in the text id</param>
        /// <param name="textAppComponent">Text component to resolve the form of text id</param>
        /// <returns>Formatted localized text</returns>
        public static string LocalizedFormattedText(TextId textId, object[] involvedObjects, ITextProvider<string> textAppComponent)
        {
            if (textId == null)
            {
                return string.Empty;
            }

            // A missing locale service or product service yields an empty string rather than an
            // exception.
            var localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            if (localeAppComponent == null)
            {
                return string.Empty;
            }

            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            if (productService == null)
            {
                return string.Empty;
            }

            string localizedText = textAppComponent.GetText(textId.Id);

            // Formatting is skipped when the braces don't balance or nothing was passed in, so an
            // unbalanced text is returned as it is.
            if (!StringHasFormatItems(localizedText) || involvedObjects == null)
            {
                return localizedText;
            }

            try
            {
                // Even with balanced braces the format can still throw, for example when an index
                // exceeds the number of objects; the catch below keeps the raw text.
                localizedText = string.Format(localizedText, involvedObjects);
            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetInstance<ILogger>().Warning(ex, localizedText);
            }

            return localizedText;
        }

        /// <summary>
        ///     Checks if a string is a format string (e.g. "Test{0} is not {1}")
        /// </summary>
        /// <param name="localizedText">String to check</param>
        /// <returns>True if the string is a format string. Otherwise false</returns>
        private static bool StringHasFormatItems(string localizedText)
        {
            // Only counts braces, so "{a}" or "}{" also pass as format strings; string.Format
            // below is guarded for that reason.
            if (localizedText.Any(ch => ch == '{'))
            {
                return localizedText.Count(ch => ch == '{') ==
                       localizedText.Count(ch => ch == '}');
            }

            return false;
        }

        /// <summary>
        ///     Checks if a string is a format string with two {}
        /// </summary>
        /// <param name="ruleText">String to check</param>
        /// <returns>True if the string is a format string with two {}. Otherwise false</returns>
        private static bool StringHasTwoFormatItems(string ruleText)
        {
            int closeCount = ruleText.Count(ch => ch == '}');
            int openCount = ruleText.Count(ch => ch == '{');

            // Exactly two opening and two closing braces are required, matching the two arguments
            // that FormatWithArticleTextMlfb supplies.
            return closeCount == openCount && closeCount == 2;
        }

        /// <summary>
        ///     Build text from text span and involved objects
        /// </summary>
        /// <param name="involvedObjects">Texts to build from</param>
        /// <param name="textAppComponent">Text Component</param>
        /// <returns>Build text</returns>
        public static string TextFromRuleConstraintViolation(object[] involvedObjects, ITextAppComponent textAppComponent)
        {
            if (involvedObjects == null)
            {
                return string.Empty;
            }

            // Expects the TextId at index 0 and the identifiable at index 1. Fewer than two
            // elements throws IndexOutOfRangeException.
            var textId = involvedObjects[0] as TextId;
            if (textId == null)
            {
                return string.Empty;
            }

            // A non-Identifiable at index 1 becomes null, which later leads to the "???" result
            // when the text has two placeholders.
            var identifiable = involvedObjects[1] as Identifiable;

            return TextWithTextIdArticle(textId, identifiable, textAppComponent);
        }

        /// <summary>
        ///     Format a TextId with an article (has to contain 2 {})
        /// </summary>
        /// <param name="textId">TextId to get the descriptive text from</param>
        /// <param name="identifiable">Identifiable to check if its an article</param>
        /// <param name="textAppComponent">Text component to get texts</param>
        /// <returns>Formatted text</returns>
        public static string TextWithTextIdArticle(TextId textId, Identifiable identifiable, ITextProvider<string> textAppComponent)
        {
            if (textId == null)
            {
                return string.Empty;
            }

            var localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            if (localeAppComponent == null)
            {
                return string.Empty;
            }

            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            if (productService == null)
            {
                return string.Empty;
            }

            var localizedText = textAppComponent.GetText(textId.Id);
            // The text component returns the id itself when it has no entry, so equality with the
            // id signals a missing text and falls back to the product service.
            if (localizedText == textId.Id)
            {
                //No localized text found. Lets fetch it from the datatables
                localizedText = productService.GetIdText(textId.Id, localeAppComponent.CurrentCulture, false);
            }

            if (StringHasTwoFormatItems(localizedText))
            {
                // Only an Article provides an mlfb; any other identifiable, or null, passes null,
                // which gives "???".
                return FormatWithArticleTextMlfb((identifiable as Article)?.Mlfb, productService, localeAppComponent, localizedText);
            }

            return localizedText;
        }

        #endregion
    }
}
