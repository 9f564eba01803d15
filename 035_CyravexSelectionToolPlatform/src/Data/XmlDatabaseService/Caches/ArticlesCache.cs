namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using Base.Services.Resources;
  using Schemas;

  /// <summary>
  /// Provides access to the cache for articles.
  /// </summary>
  internal class ArticlesCache : XmlDatabaseServiceCache<Dictionary<string, string>>
  {
    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="ArticlesCache"/> class.
    /// </summary>
    /// <param name="cultureInfo">The culture.</param>
    /// <param name="xmlResourceService">The XML resource service.</param>
    public ArticlesCache(CultureInfo cultureInfo, IXmlResourceService xmlResourceService)
      : base(cultureInfo, xmlResourceService)
    {
    }
    #endregion

    #region Abstract Member Implementation
    /// <summary>
    /// Gets the content.
    /// </summary>
    /// <returns>
    /// A dictionary of the article types of the <see cref="ArticlesArticle"/> objects by article number.
    /// </returns>
    protected override Dictionary<string, string> GetContent()
    {
      // Reads the "Articles" schema file, one row per article.
      var articles = this.LoadXmlSchemaFile<Articles>("Articles");
      // The result maps each article number to its type. A repeated or null article number makes
      // ToDictionary throw and fails the load.
      return articles.Article.ToDictionary(item => GetInterned(item.Mlfb),
                                           item => GetInterned(item.ArticleType));
    }
    #endregion
  }
}
