namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
  using System.Collections.Generic;
  using System.Globalization;
  using Base.Services.Resources;
  using Schemas;

  using ArticleDeviceTypesCacheType = System.Collections.Generic.Dictionary<string, System.Collections.Generic.ISet<string>>;

  /// <summary>
  /// Provides access to the cache for article device types.
  /// </summary>
  internal class ArticleDeviceTypeCache : XmlDatabaseServiceCache<ArticleDeviceTypesCacheType>
  {
    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="ArticleDeviceTypeCache"/> class.
    /// </summary>
    /// <param name="culture">The culture.</param>
    /// <param name="xmlResourceService">The XML resource service.</param>
    public ArticleDeviceTypeCache(CultureInfo culture, IXmlResourceService xmlResourceService)
      : base(culture, xmlResourceService)
    {
    }
    #endregion

    #region Abstract Member Implementation
    /// <summary>
    /// Gets the content.
    /// </summary>
    /// <returns>
    /// The article numbers of the <see cref="ArticlesDeviceTypesArticlesDeviceType"/> objects by device type.
    /// </returns>
    protected override ArticleDeviceTypesCacheType GetContent()
    {
      // Reads the "ArticlesDeviceTypes" schema file, one article and device type pair per row.
      var articlesDeviceTypes = this.LoadXmlSchemaFile<ArticlesDeviceTypes>("ArticlesDeviceTypes");

      var cache = new ArticleDeviceTypesCacheType();

      foreach (var adt in articlesDeviceTypes.ArticlesDeviceType)
      {
        // The device type is the key. Interning it makes repeated rows for the same type look up
        // the same string instance.
        var deviceType = GetInterned(adt.DeviceType);
        var articleKey = GetInterned(adt.ArticleMlfb);

        // The first row for a device type creates its set, and later rows reuse that set.
        if (!cache.ContainsKey(deviceType))
        {
          cache.Add(deviceType, new HashSet<string>());
        }

        // A HashSet is used, so an article listed twice under the same device type is kept only
        // once.
        cache[deviceType].Add(articleKey);
      }

      return cache;
    }
    #endregion
  }
}
