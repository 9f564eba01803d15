namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using Base.Services.Resources;
  using Schemas;

  /// <summary>
  /// Provides access to the units for <see cref="IeCommInterface.TechnicalValue"/>s
  /// </summary>
  internal class TechnicalValueUnitsCache : XmlDatabaseServiceCache<Dictionary<string, string>>
  {
    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="TechnicalValueUnitsCache" /> class.
    /// </summary>
    /// <param name="culture">The culture.</param>
    /// <param name="xmlResourceService">The XML resource service.</param>
    public TechnicalValueUnitsCache(CultureInfo culture, IXmlResourceService xmlResourceService)
      : base(culture, xmlResourceService)
    {
    }
    #endregion

    #region Abstract Member Implementation
    /// <summary>
    /// Gets the content.
    /// </summary>
    /// <returns>
    /// A dictionary of units keyed by their PMD key.
    /// </returns>
    protected override Dictionary<string, string> GetContent()
    {
      // Reads the "TechnicalValueUnits" schema file, one unit entry per PMD key.
      var xpu = this.LoadXmlSchemaFile<TechnicalValueUnits>("TechnicalValueUnits");
      // ToDictionary throws on a repeated PMD key or a null PMD key, so a single duplicate fails
      // the whole load. The keys are not interned here, but the units are.
      return xpu.TechnicalValueUnit.ToDictionary(pk => pk.PmdKey, pk => GetInterned(pk.Unit));
    }
    #endregion
  }
}
