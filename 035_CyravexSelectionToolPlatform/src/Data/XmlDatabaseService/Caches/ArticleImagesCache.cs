namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
  using System.Collections.Generic;
  using System.Globalization;
  using Base.Services.Resources;
  using Collections;
  using Schemas;

  using ArticleImagesCacheType = System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas.ArticleImagesArticleImage>>;
  using ArticleImagesArticleImage = Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas.ArticleImagesArticleImage;

  /// <summary>
  /// Provides access to the cache for article images.
  /// </summary>
  internal class ArticleImagesCache : XmlDatabaseServiceCache<ArticleImagesCacheType>
  {
    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="ArticleImagesCache"/> class.
    /// </summary>
    /// <param name="culture">The culture.</param>
    /// <param name="xmlResourceService">The XML resource service.</param>
    public ArticleImagesCache(CultureInfo culture, IXmlResourceService xmlResourceService)
      : base(culture, xmlResourceService)
    {
    }
    #endregion

    #region Abstract Member Implementation
    /// <summary>
    /// Gets the content.
    /// </summary>
    /// <returns>
    /// Content of the cache.
    /// </returns>
    protected override ArticleImagesCacheType GetContent()
    {
      // Reads the "ArticleImages" schema file, which can hold several images per article.
      var articleImages = this.LoadXmlSchemaFile<ArticleImages>("ArticleImages");
      var cache = new ArticleImagesCacheType();

      // The strings are interned before indexing, so the cached entries and their keys share
      // instances.
      articleImages.ArticleImage.ForEach(InternalizeStrings);

      // Entries are grouped by article number into lists, so every image of an article stays
      // available under that one key.
      this.AddToCache(cache, articleImages.ArticleImage, a => GetInterned(a.MLFB));

      return cache;
    }
    #endregion

    /// <summary>
    /// Internalizes the strings in the <paramref name="articleImage"/>.
    /// </summary>
    /// <param name="articleImage">The article image.</param>
    private static void InternalizeStrings(ArticleImagesArticleImage articleImage)
    {
      // Attribute, property name and property value repeat heavily across rows, so interning them
      // saves memory once the whole file is held in memory.
      articleImage.Attribut = GetInterned(articleImage.Attribut);
      articleImage.MLFB = GetInterned(articleImage.MLFB);
      articleImage.PropertyName = GetInterned(articleImage.PropertyName);
      articleImage.PropertyValue = GetInterned(articleImage.PropertyValue);
    }
  }
}
