namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using Base.Services.Resources;
  using Schemas;
  using ValueObjects;

  using CatalogCacheType = System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.ValueObjects.Catalogs>>;
  using CatalogsCatalog = Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas.CatalogsCatalog;
  using Catalogs = Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.ValueObjects.Catalogs;

  /// <summary>
  /// Provides access to the cache for catalogs and its items.
  /// </summary>
  internal class CatalogCache : XmlDatabaseServiceCache<CatalogCacheType>
  {
    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="CatalogCache"/> class.
    /// </summary>
    /// <param name="cultureInfo">The culture.</param>
    /// <param name="xmlResourceService">The XML resource service.</param>
    public CatalogCache(CultureInfo cultureInfo, IXmlResourceService xmlResourceService)
      : base(cultureInfo, xmlResourceService)
    {
    }
    #endregion

    #region Static members
    /// <summary>
    /// Provides an instance of the <see cref="Catalogs"/> type which is initialized from the specified <paramref name="item"/>.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>A <see cref="Catalogs"/> instance.</returns>
    private static Catalogs CreateCatalogsItem(CatalogsCatalog item)
    {
      // Copies only the four fields that the platform uses into a value object, interning each
      // one, so the schema objects are not kept in the cache.
      return new Catalogs
               {
                 CatalogItemID = GetInterned(item.CatalogItemID),
                 CatalogPosition = GetInterned(item.CatalogPosition),
                 CatalogItemType = GetInterned(item.CatalogItemType),
                 Device = GetInterned(item.Device)
               };
    }
    #endregion

    #region Abstract Member Implementation
    /// <summary>
    /// Gets the content.
    /// </summary>
    /// <returns>
    /// Returns a dictionary of <see cref="Catalogs"/> used by the services of the platform.
    /// </returns>
    protected override CatalogCacheType GetContent()
    {
      // The full schema name is used because the Catalogs alias in this file refers to the
      // value-object type.
      var catalogs = this.LoadXmlSchemaFile<Schemas.Catalogs>("Catalogs");
      var cache = new CatalogCacheType();

      // The catalog entries are projected lazily into value objects and grouped by device, so one
      // device maps to all of its catalog items.
      AddToCache(cache,
                 catalogs.Catalog.Select(CreateCatalogsItem),
                 c => GetInterned(c.Device));

      return cache;
    }
    #endregion
  }
}
