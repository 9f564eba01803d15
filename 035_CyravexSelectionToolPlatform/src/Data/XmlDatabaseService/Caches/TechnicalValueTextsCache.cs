namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
  using System.Collections.Generic;
  using System.Globalization;
  using Base.Services.Resources;
  using Collections;
  using Schemas;

  /// <summary>
  /// Provides access to the cache for tecnical value texts.
  /// </summary>
  internal class TechnicalValueTextsCache : XmlDatabaseServiceCache<Dictionary<string, string>>
  {
    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="TechnicalValueTextsCache"/> class.
    /// </summary>
    /// <param name="culture">The culture.</param>
    /// <param name="xmlResourceService">The XML resource service.</param>
    public TechnicalValueTextsCache(CultureInfo culture, IXmlResourceService xmlResourceService)
      : base(culture, xmlResourceService)
    {
    }
    #endregion

    #region Abstract Member Implementation
    /// <summary>
    /// Gets the content.
    /// </summary>
    /// <returns>
    /// A dictionary of texts keyed by their value id.
    /// </returns>
    protected override Dictionary<string, string> GetContent()
    {
      // Reads the "TechnicalValueTexts" schema file, one text per value id.
      var technicalValueTexts = this.LoadXmlSchemaFile<TechnicalValueTexts>("TechnicalValueTexts");
      var cache = new Dictionary<string, string>();

      // Each item is interned before it is added, so the dictionary holds the interned id and
      // text.
      foreach (var item in technicalValueTexts.TechnicalValueText)
      {
        InternalizeStrings(item);
        // Add throws on a repeated value id or a null one, so a duplicate aborts the load instead
        // of silently overwriting the earlier text.
        cache.Add(item.ValueId, item.Text);
      }

      return cache;
    }
    #endregion

    /// <summary>
    /// Internalizes the strings.
    /// </summary>
    /// <param name="property">The object which contains the strings.</param>
    // ReSharper disable SuggestBaseTypeForParameter
    private static void InternalizeStrings(TechnicalValueTextsTechnicalValueText property)
    {
      property.ValueId = GetInterned(property.ValueId);
      property.Text = GetInterned(property.Text);
    }

    // ReSharper restore SuggestBaseTypeForParameter
  }
}
