/*
 * Loads the "TechnicalHeaderTexts" schema file and indexes its header-text entries by PmdKey. The
 * deserialized objects themselves are cached rather than copied. InternalizeStrings first rewrites
 * their strings in place, and AddToCache then files those same instances under their key.
 */
using Cyravex.Base.Services.Resources;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas;
using System.Collections.Generic;
using System.Globalization;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    internal class TechnicalHeaderTextsCache : XmlDatabaseServiceCache<Dictionary<string, IList<TechnicalHeaderTextsTechnicalHeaderText>>>
    {
        public TechnicalHeaderTextsCache(
            CultureInfo culture,
            IXmlResourceService xmlResourceService
            ) : base(culture, xmlResourceService)
        { }

        protected override Dictionary<string, IList<TechnicalHeaderTextsTechnicalHeaderText>> GetContent()
        {
            TechnicalHeaderTexts technicalHeaderTexts = LoadXmlSchemaFile<TechnicalHeaderTexts>("TechnicalHeaderTexts");
            var cache = new Dictionary<string, IList<TechnicalHeaderTextsTechnicalHeaderText>>();
            // This must run before AddToCache so that the stored entries already carry the strings
            // returned by GetInterned.
            technicalHeaderTexts.TechnicalHeaderText.ForEach(InternalizeStrings);

            // Values are lists, so several entries may share one PmdKey.
            AddToCache(cache, technicalHeaderTexts.TechnicalHeaderText, p => GetInterned(p.PmdKey));
            return cache;
        }

        /// <summary>
        /// Changes the entry in place rather than building a new object, so it returns nothing.
        /// </summary>
        private static void InternalizeStrings(TechnicalHeaderTextsTechnicalHeaderText property)
        {
            property.Language = GetInterned(property.Language);
            property.PmdKey = GetInterned(property.PmdKey);
            property.Text = GetInterned(property.Text);
        }
    }
}
