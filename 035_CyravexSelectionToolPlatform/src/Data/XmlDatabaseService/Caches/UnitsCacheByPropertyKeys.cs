/*
 * Maps each property ID from the "PropertyKeys" schema file to its unit string, building the map
 * in the GetContent override through the base class's schema loader.
 */
namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;

  using Base.Services.Resources;

  using Schemas;

  class UnitsCacheByPropertyKeys : XmlDatabaseServiceCache<Dictionary<string, string>>
  {
    #region Construction

    public UnitsCacheByPropertyKeys(CultureInfo culture, IXmlResourceService xmlResourceService)
      : base(culture, xmlResourceService)
    {
    }

    #endregion Construction

    #region Overrides of XmlDatabaseServiceCache

    protected override Dictionary<string, string> GetContent()
    {
      var xpu = this.LoadXmlSchemaFile<PropertyKeys>("PropertyKeys");
      // ToDictionary throws if two entries share a PropertyID or one is null; only the unit values
      // are interned, not the keys.
      return xpu.PropertyKey.ToDictionary(pk => pk.PropertyID, pk => GetInterned(pk.Unit));
    }

    #endregion Overrides of XmlDatabaseServiceCache
  }
}
