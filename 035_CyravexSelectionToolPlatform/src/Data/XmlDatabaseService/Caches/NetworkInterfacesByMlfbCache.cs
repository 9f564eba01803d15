namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
  using System.Collections.Generic;
  using System.Globalization;
  using Base.Services.Resources;
  using Collections;
  using Schemas;

  using NetworkInterfacesCache = System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Schemas.NetworkInterfacesNetworkInterface>>;

  /// <summary>
  /// Provides access to the cache for <see cref="NetworkInterfacesNetworkInterface"/>s by their MLFB.
  /// </summary>
  internal class NetworkInterfacesByMlfbCache : XmlDatabaseServiceCache<NetworkInterfacesCache>
  {
    #region Construction
    /// <summary>
    /// Initializes a new instance of the <see cref="NetworkInterfacesByMlfbCache"/> class.
    /// </summary>
    /// <param name="cultureInfo">The culture.</param>
    /// <param name="xmlResourceService">The XML resource service.</param>
    public NetworkInterfacesByMlfbCache(CultureInfo cultureInfo, IXmlResourceService xmlResourceService)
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
    protected override NetworkInterfacesCache GetContent()
    {
      // Reads the "NetworkInterfaces" schema file, which can hold several interfaces per article.
      var networkInterfaces = this.LoadXmlSchemaFile<NetworkInterfaces>("NetworkInterfaces");
      var cache = new NetworkInterfacesCache();

      // The strings are interned before indexing, so the cached interfaces and their keys share
      // instances.
      networkInterfaces.NetworkInterface.ForEach(InternalizeStrings);

      // Interfaces are grouped into a list per article number, so an article with several
      // interfaces keeps all of them.
      AddToCache(cache,
                 networkInterfaces.NetworkInterface,
                 n => GetInterned(n.Mlfb));

      return cache;
    }
    #endregion

    /// <summary>
    /// Internalizes the strings in the <paramref name="networkInterface"/>.
    /// </summary>
    /// <param name="networkInterface">The network interface.</param>
    // ReSharper disable SuggestBaseTypeForParameter
    private static void InternalizeStrings(NetworkInterfacesNetworkInterface networkInterface)
    {
      // Interface names and network types repeat across many articles, so interning them keeps one
      // shared instance of each.
      networkInterface.InterfaceName = GetInterned(networkInterface.InterfaceName);
      networkInterface.Mlfb = GetInterned(networkInterface.Mlfb);
      networkInterface.NameInGrafic = GetInterned(networkInterface.NameInGrafic);
      networkInterface.NetworkType = GetInterned(networkInterface.NetworkType);
    }

    // ReSharper restore SuggestBaseTypeForParameter
  }
}
