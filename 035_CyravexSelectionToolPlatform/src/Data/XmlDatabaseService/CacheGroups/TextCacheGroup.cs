/*
 * Groups the four caches of text tables, all built from one culture and resource service, and
 * LoadAll fills them in order on the calling thread. TextsCache and TextsProgramCache read files
 * named with the culture's two-letter language code, so switching language needs a new group.
 */
using System.Globalization;
using Cyravex.Base.Services.Resources;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.CacheGroups
{
    internal class TextCacheGroup
    {
        public TextCacheGroup(CultureInfo currentCulture, IXmlResourceService xmlResourceService)
        {
            // Construction reads no files; it only stores the culture and service in each cache.
            TextsCache = new TextsCache(currentCulture, xmlResourceService);
            TextsProgramCache = new TextsProgramCache(currentCulture, xmlResourceService);
            TechnicalHeaderTextsCache = new TechnicalHeaderTextsCache(currentCulture, xmlResourceService);
            TechnicalValueTextsCache = new TechnicalValueTextsCache(currentCulture, xmlResourceService);
        }

        public TextsCache TextsCache { get; }
        public TextsProgramCache TextsProgramCache { get; }
        public TechnicalHeaderTextsCache TechnicalHeaderTextsCache { get; }
        public TechnicalValueTextsCache TechnicalValueTextsCache { get; }

        public void LoadAll()
        {
            TextsCache.Load();
            TextsProgramCache.Load();
            TechnicalHeaderTextsCache.Load();
            TechnicalValueTextsCache.Load();
        }
    }
}
