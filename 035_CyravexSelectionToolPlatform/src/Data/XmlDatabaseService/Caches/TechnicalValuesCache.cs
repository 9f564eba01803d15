namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
  using System.Collections.Generic;
  using System.Globalization;
  using Base.Services.Resources;
  using Collections;
  using Schemas;

  using TechnicalValuesDictionary = System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas.TechnicalValuesTechnicalValue>>;
  using TechnicalValuesTechnicalValue = Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas.TechnicalValuesTechnicalValue;

  /// <summary>
  /// Provides access to the cache for tecnical values.
  /// </summary>
  internal class TechnicalValuesCache : XmlDatabaseServiceCache<TechnicalValuesDictionary>
  {
    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="TechnicalValuesCache"/> class.
    /// </summary>
    /// <param name="culture">The culture.</param>
    /// <param name="xmlResourceService">The XML resource service.</param>
    public TechnicalValuesCache(CultureInfo culture, IXmlResourceService xmlResourceService)
      : base(culture, xmlResourceService)
    {
    }
    #endregion

    #region Abstract Member Implementation
    /// <summary>
    /// Gets the content.
    /// </summary>
    /// <returns>
    /// The resulting technical values cache.
    /// </returns>
    protected override TechnicalValuesDictionary GetContent()
    {
      // Reads the "TechnicalValues" schema file for this cache's culture through the base class
      // loader.
      var technicalValues = this.LoadXmlSchemaFile<TechnicalValues>("TechnicalValues");
      var cache = new TechnicalValuesDictionary();

      // Interning happens before indexing, so every entry stored in the lists already shares its
      // string instances with the other caches.
      technicalValues.TechnicalValue.ForEach(InternalizeStrings);

      // Entries are grouped by article number, so one key maps to a list holding every technical
      // value of that article rather than a single entry.
      AddToCache(cache, technicalValues.TechnicalValue, property => GetInterned(property.Mlfb));

      return cache;
    }
    #endregion

    /// <summary>
    /// Internalizes the strings in the <paramref name="property"/>.
    /// </summary>
    /// <param name="property">The property.</param>
    // ReSharper disable SuggestBaseTypeForParameter
    private static void InternalizeStrings(TechnicalValuesTechnicalValue property)
    {
      // The key is interned here and again in the key selector; both calls yield the same
      // instance, so the stored key and the entry's field are the same reference.
      property.Mlfb = GetInterned(property.Mlfb);
      property.Value = GetInterned(property.Value);
      property.PmdKey = GetInterned(property.PmdKey);
      property.TargetUnit = GetInterned(property.TargetUnit);
    }

    // ReSharper restore SuggestBaseTypeForParameter
  }
}
