namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
  using System.Collections.Generic;
  using System.Globalization;
  using Base.Services.Resources;
  using Collections;
  using Schemas;

  using GraphicPropertiesCacheType = System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas.GraphicPropertiesGraphicProperty>>;
  using GraphicPropertiesGraphicProperty = Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas.GraphicPropertiesGraphicProperty;

  /// <summary>
  /// Provides access to the cache for graphic properties.
  /// </summary>
  internal class GraphicPropertyCache : XmlDatabaseServiceCache<GraphicPropertiesCacheType>
  {
    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="GraphicPropertyCache"/> class.
    /// </summary>
    /// <param name="cultureInfo">The culture.</param>
    /// <param name="xmlResourceService">The XML resource service.</param>
    public GraphicPropertyCache(CultureInfo cultureInfo, IXmlResourceService xmlResourceService)
      : base(cultureInfo, xmlResourceService)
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
    protected override GraphicPropertiesCacheType GetContent()
    {
      // Reads the "GraphicProperties" schema file.
      var graphicProperties = this.LoadXmlSchemaFile<GraphicProperties>("GraphicProperties");
      var cache = new GraphicPropertiesCacheType();

      // The strings are interned before indexing, so the keys and the stored fields share
      // instances.
      graphicProperties.GraphicProperty.ForEach(InternalizeStrings);

      // Entries are grouped by Id into lists, so several graphic properties that share an Id are
      // all kept under one key.
      AddToCache(cache, graphicProperties.GraphicProperty, g => GetInterned(g.Id));

      return cache;
    }
    #endregion

    /// <summary>
    /// Internalizes the strings in the <paramref name="property"/>.
    /// </summary>
    /// <param name="property">The property.</param>
    // ReSharper disable SuggestBaseTypeForParameter
    private static void InternalizeStrings(GraphicPropertiesGraphicProperty property)
    {
      // The Id is interned here and again by the key selector, and both calls return the same
      // instance.
      property.Id = GetInterned(property.Id);
      property.ImageType = GetInterned(property.ImageType);
      property.Path = GetInterned(property.Path);
      property.TemplateId = GetInterned(property.TemplateId);
    }

    // ReSharper restore SuggestBaseTypeForParameter
  }
}
