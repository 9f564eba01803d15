/*
 * Helpers that sit between the solution graph and the product service. They create articles from
 * an mlfb, derive free numbered names for cables, networks and wireless LANs, filter accessories,
 * modules and articles by article group, and find the articles of a device that can join given
 * network types. None of the methods keep state: each one reads the graph and asks the product
 * service for article types, texts, group membership or interface data. Failures are raised as
 * SolutionProductHelperException, or as ArgumentNullException for missing arguments.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Globalization;

using Cyravex.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Helper
{
  public static class SolutionProductHelper
  {
    /// <summary>
    /// Builds the article kind from the product service's article type: "A" gives an accessory, "M"
    /// a module and "R" a rack. A null type is only recovered when deviceType is set, and any other
    /// type throws.
    /// </summary>
    public static Article CreateArticle(string mlfb, IProductService productService, string deviceType)
    {
      if (productService == null) { throw new SolutionProductHelperException("product service not set", new ArgumentNullException("productService")); }
      if (string.IsNullOrEmpty(mlfb)) { throw new SolutionProductHelperException("mlfb not set", new ArgumentNullException("mlfb")); }
      var articleType = productService.GetArticleType(mlfb);
      var unknownTypeOfArticleMessage = string.Format("Unknown type of article '{0}' for mlfb {1}", articleType, mlfb);
      switch (articleType)
      {
        case "A": return SolutionFactory.CreateAccessory(mlfb);
        case "M": return SolutionFactory.CreateModule(mlfb);
        case "R": return SolutionFactory.CreateRack(mlfb);
        // A null article type continues below the switch only when a deviceType was given, so
        // deviceType decides the kind.
        case null:
          if (string.IsNullOrEmpty(deviceType)) { throw new SolutionProductHelperException(unknownTypeOfArticleMessage); }
          break;
        default:
          throw new SolutionProductHelperException(unknownTypeOfArticleMessage);
      }
      // For these two device types the article is always created as an accessory, without checking
      // device families.
      if (deviceType == "OtherDevice" || deviceType == "MoldedCaseCircuitBreakers3Va") { return SolutionFactory.CreateAccessory(mlfb); }
      // This looks at every device family the product service returns, whatever the mlfb or
      // deviceType. If a family named "Ipc" exists, the mlfb becomes a module marked with
      // MlfbChanged set to false; otherwise the unknown-type error is thrown.
      if (productService.GetAllDeviceFamilies().Any(f => f.Name == "Ipc"))
      {
        var module = SolutionFactory.CreateModule(mlfb);
        module.Properties.SetKeyValue("MlfbChanged", bool.FalseString);
        return module;
      }
      throw new SolutionProductHelperException(unknownTypeOfArticleMessage);
    }

    /// <summary>
    /// Returns the localized "Cable" text with the lowest numeric suffix, counting from _1, that no
    /// cable in the graph already uses.
    /// </summary>
    public static string CreateCableName(ISolutionGraph graph, IProductService productService, CultureInfo culture)
    {
      if (graph == null) { throw new ArgumentNullException("graph"); }
      if (productService == null) { throw new ArgumentNullException("productService"); }
      var cableName = productService.GetText("Cable", culture);
      if (string.IsNullOrEmpty(cableName)) { throw new SolutionProductHelperException("no cable base name from product service"); }
      var cables = graph.GetIdentifiables<Cable>().ToList();
      var newCableName = cableName + "_1";
      var cableCount = 1;
      // Candidates _1 up to _N are checked, where N is the number of cables, and the first free
      // one is returned. If all of them are taken, each cable holds one of those names, so _N+1 is
      // free and is returned without a further check. Example: with cables Cable_1 and Cable_3, _1
      // is taken, _2 is free, and Cable_2 is returned.
      for (var i = 0; i < cables.Count; i++)
      {
        if (cables.All(cable => cable.Name != newCableName)) { return newCableName; }
        cableCount++;
        newCableName = cableName + "_" + cableCount;
      }
      return newCableName;
    }

    public static string CreateNetworkName(ISolutionGraph graph, IProductService productService, string networkType, CultureInfo culture)
    {
      if (graph == null) { throw new ArgumentNullException("graph"); }
      if (productService == null) { throw new ArgumentNullException("productService"); }
      if (string.IsNullOrEmpty(networkType)) { throw new ArgumentNullException("networkType"); }
      var networkName = productService.GetText(networkType, culture);
      if (string.IsNullOrEmpty(networkName)) { throw new SolutionProductHelperException("no network type from product service"); }
      // The networks are sorted by name, and a single pass bumps the suffix while the current
      // candidate equals the name of any network. Example: the list is Net_1, Net_2, so _1
      // matches and becomes _2, _2 matches and becomes _3, and Net_3 is returned. With no networks
      // the result is always the name with _1.
      var networkList = graph.GetIdentifiables<Model.Network.Network>().OrderBy(network => network.Name).ToList();
      var newName = networkName + "_1";
      var networkCount = 1;
      for (var i = 0; i < networkList.Count; i++)
      {
        if (networkList.All(network => network.Name != newName)) { break; }
        networkCount++;
        newName = string.Concat(networkName, "_", networkCount);
      }
      return newName;
    }

    /// <summary>
    /// Uses the same numbering as the network names, with the localized "WirelessLan" text as the
    /// base. Gaps are filled first: if only WLAN_2 exists, _1 is free and WLAN_1 is returned.
    /// </summary>
    public static string CreateWirelessLanName(ISolutionGraph graph, IProductService productService, CultureInfo culture)
    {
      if (graph == null) { throw new ArgumentNullException("graph"); }
      if (productService == null) { throw new ArgumentNullException("productService"); }
      var wirelessLanName = productService.GetText("WirelessLan", culture);
      if (string.IsNullOrEmpty(wirelessLanName)) { throw new SolutionProductHelperException("no cable base name from product service"); }
      var wirelessLans = graph.GetIdentifiables<WirelessLan>().OrderBy(wirelessLan => wirelessLan.Name).ToList();
      var newWirelessLanName = wirelessLanName + "_1";
      var wirelessLanCount = 1;
      for (var i = 0; i < wirelessLans.Count; i++)
      {
        if (wirelessLans.All(wirelessLan => wirelessLan.Name != newWirelessLanName)) { break; }
        wirelessLanCount++;
        newWirelessLanName = string.Concat(wirelessLanName, "_", wirelessLanCount);
      }
      return newWirelessLanName;
    }

    /// <summary>
    /// If accessoriesInDevice is null or empty, the accessories are read from the device's modules
    /// in the graph instead. With intersection set, an accessory must belong to every group; an
    /// empty group list then matches every accessory.
    /// </summary>
    public static IEnumerable<Accessory> GetAccessoriesInDeviceByArticleGroups(Device device, IEnumerable<string> articleGroups, ISolutionGraph graph, IProductService productService, IEnumerable<Accessory> accessoriesInDevice, bool intersection = false)
    {
      if (null == accessoriesInDevice || !accessoriesInDevice.Any()) { accessoriesInDevice = DeviceHelper.GetAccessoriesInModules(graph, device).ToList(); }
      var found = new List<Accessory>();
      foreach (var accessory in accessoriesInDevice)
      {
        if (intersection)
        {
          if (articleGroups.All(articleGroup => productService.IsMemberOfArticleGroup(accessory.Mlfb, articleGroup))) { found.Add(accessory); }
        }
        else
        {
          // Without intersection, an accessory is added once for each group it belongs to, so the
          // result can hold duplicates. Example: an accessory in both G1 and G2, queried with [G1,
          // G2], appears twice.
          found.AddRange(articleGroups.Where(articleGroup => productService.IsMemberOfArticleGroup(accessory.Mlfb, articleGroup)).Select(articleGroup => accessory));
        }
      }
      return found;
    }

    /// <summary>
    /// Single-group form that always reads the accessories from the device's modules. The result is
    /// turned into a list, so membership is queried only once.
    /// </summary>
    public static IEnumerable<Accessory> GetAccessoryInDeviceByArticleGroup(Device device, string articleGroup, ISolutionGraph graph, IProductService productService)
    {
      return DeviceHelper.GetAccessoriesInModules(graph, device).Where(
        accessory => productService.IsMemberOfArticleGroup(accessory.Mlfb, articleGroup)).ToList();
    }

    /// <summary>
    /// Checks if the given type devcie type can be selected for the given mlfb and returns it if true
    /// otherwise returns an existing devcie type fot that mlfb, can return null if the mlfb has no according device type.
    /// </summary>
    /// <returns>A valid device type for the given mlfb</returns>
    public static string GetAlternativeArticleDeviceType(IProductService productService, string originalDeviceType, string articleMlfb)
    {
      if (productService == null) { throw new SolutionProductHelperException("product service not set", new ArgumentNullException("productService")); }
      if (string.IsNullOrEmpty(originalDeviceType)) { throw new SolutionProductHelperException("orginalDeviceType not set", new ArgumentNullException("originalDeviceType")); }
      // An empty mlfb returns null before the product service is called.
      if (string.IsNullOrEmpty(articleMlfb)) { return null; }
      var articleTypes = productService.GetDeviceTypesForArticle(articleMlfb, EditionsFilterMode.All).ToList();
      if (articleTypes.Any(deviceType => deviceType.Name == originalDeviceType)) { return originalDeviceType; }
      var newArticleType = articleTypes.FirstOrDefault(deviceType => deviceType.Name != originalDeviceType);
      return newArticleType?.Name;
    }

    public static IEnumerable<Article> GetArticlesByArticleGroup(IProductService productService, IEnumerable<Article> articles,
      string articleGroup)
    {
      if (string.IsNullOrEmpty(articleGroup)) { throw new ArgumentNullException("articleGroup"); }
      // Deferred query: group membership is asked of the product service each time the result is
      // enumerated, not when this method is called.
      return articles.Where(article => productService.IsMemberOfArticleGroup(article.Mlfb, articleGroup));
    }

    /// <summary>
    /// Returns the first slot of a interface module in a rack of device
    /// </summary>
    /// <param name="deviceGraph">The device graph</param>
    /// <param name="productService">The product service</param>
    /// <param name="device">The device</param>
    /// <param name="imModule">fill out: interface module</param>
    /// <returns>first slot of the first found interface module or null if it does not exist</returns>
    public static Slot GetInterfaceModuleSlot(ISolutionGraph deviceGraph, IProductService productService, Device device, out Module imModule)
    {
      if (deviceGraph == null) { throw new ArgumentNullException("deviceGraph"); }
      if (productService == null) { throw new ArgumentNullException("productService"); }
      if (null == device) { throw new ArgumentNullException("device"); }
      // The first module plugged into a rack that is in the "Interfacemodule" group is chosen.
      // When none exists, imModule stays null and the method returns null.
      imModule = GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, productService).FirstOrDefault();
      if (null != imModule) { return ArticleHelper.GetSlot(deviceGraph, imModule); }
      return null;
    }

    /// <summary>
    /// Checks if there are devices avaiable which support the network type of the given network.
    /// </summary>
    /// <returns>The network compatible types</returns>
    public static IEnumerable<Article> GetNetworkCompatibleArticles(ISolutionGraph graph, Device device, IProductService productService, IEnumerable<string> allowedNetworkTypes, bool includeModulesWithoutInterfaces = false)
    {
      // Missing inputs give an empty list instead of an exception, unlike most methods here.
      if (graph == null || null == device || productService == null || allowedNetworkTypes == null) { return new List<Article>(); }
      var networkTypes = allowedNetworkTypes.ToList();
      if (device.DeviceTypeId == "UnknownDeviceType")
      {
        return UnknownDeviceTypeNetworking.GetNetworkCompatibleArticles(graph, device, networkTypes);
      }
      // For "OtherDevice", only articles directly in the device with mlfb "OtherDeviceArticle" are
      // considered. An article qualifies when any of its interfaces, in all connection modes, has
      // an allowed network type.
      if (device.DeviceTypeId == "OtherDevice")
      {
        var otherDevices = DeviceHelper.GetArticlesDirectlyInDevice<Article>(graph, device, false).Where(article => article.Mlfb == "OtherDeviceArticle");
        var networkCompatableArticles = new List<Article>();
        foreach (var article in otherDevices)
        {
          if (!NetworkHelper.GetNetworkInterfaces(graph, article, NetworkHelper.ConnectionMode.All).Any(networkInterface => networkTypes.Contains(networkInterface.NetworkType))) { continue; }
          networkCompatableArticles.Add(article);
        }
        return networkCompatableArticles;
      }
      List<Article> articles;
      var foundPowerSupplyInDevice = false;
      var networkCompatibleArticles = new List<Article>();
      // When the device type property UseUnpluggedArticlesForNetworking is true, all articles of
      // the device are candidates, and not only its racks.
      if (productService.GetArticlePropertyValue(device.DeviceTypeId, "UseUnpluggedArticlesForNetworking").AsBool())
      {
        var allArticles = DeviceHelper.GetArticles<Article>(graph, device, false).ToList();
        // For an IWLAN device, asking for any DC 24 V network type while an article of the
        // PowerSupply group is present gives no compatible articles at all.
        if (device.DeviceTypeId == "IWLAN")
        {
          if (networkTypes.Any(networkType => NetworkTypes.Dc24VoltTypes.Contains(networkType))
              && allArticles.Any(article => productService.IsMemberOfArticleGroup(article.Mlfb, "PowerSupply")))
          {
            return new List<Article>();
          }
        }
        // Racks are preferred. Only when the device has no rack are its non-rack articles used,
        // and foundPowerSupplyInDevice is set whenever racks were found on this path.
        articles = allArticles.OfType<Rack>().ToList<Article>();
        if (!articles.Any())
        {
          articles = allArticles.Where(article => !(article is Rack)).ToList();
        }
        else
        {
          foundPowerSupplyInDevice = true;
        }
      }
      else
      {
        articles = DeviceHelper.GetRacks(graph, device, false).OfType<Article>().ToList();
      }
      // A rack with its own matching interface is added directly. Otherwise its slots are examined
      // one by one. Other articles pass only if they or any nested article has a matching
      // interface.
      foreach (var article in articles)
      {
        if (article is Rack)
        {
          if (!IsNetworkCompatible(article, graph, networkTypes, false))
          {
            foreach (var slot in RackHelper.GetSlots(graph, article as Rack))
            {
              // Empty slots are skipped. The master article of a slot must be compatible through
              // its nested articles, unless includeModulesWithoutInterfaces accepts every occupied
              // slot.
              var masterArticle = SlotHelper.GetMasterArticle(graph, slot);
              if (null == masterArticle) { continue; }
              if (!includeModulesWithoutInterfaces && !IsNetworkCompatible(masterArticle, graph, networkTypes, true)) { continue; }
              // With foundPowerSupplyInDevice set, the rack stands in for its slots, so it can be
              // added once per qualifying slot.
              networkCompatibleArticles.Add(foundPowerSupplyInDevice ? article : masterArticle);
            }
            continue;
          }
        }
        else { if (!IsNetworkCompatible(article, graph, networkTypes, true)) { continue; } }
        networkCompatibleArticles.Add(article);
      }
      // Distinct collapses these repeats. Example: a rack with three compatible slots is added
      // three times and returned once.
      return networkCompatibleArticles.Distinct();
    }

    /// <summary>
    /// Extension form: modules plugged into the device's racks that belong to the group, returned
    /// as a list.
    /// </summary>
    public static IEnumerable<Module> GetPluggedModulesInRacksByArticleGroup(this Device device, string articleGroup, ISolutionGraph graph, IProductService productService)
    {
      return DeviceHelper.GetModulesPluggedInRacks(graph, device).Where(module => productService.IsMemberOfArticleGroup(module.Mlfb, articleGroup)).ToList();
    }

    /// <summary>
    /// Unlike the accessory version, each module is added at most once. With an empty group list,
    /// intersection returns every module and the union mode returns none.
    /// </summary>
    public static IEnumerable<Module> GetPluggedModulesInRacksByArticleGroups(this Device device, IEnumerable<string> articleGroups, ISolutionGraph graph, IProductService productService, bool intersection = false)
    {
      var found = new List<Module>();
      var modulesInDevice = DeviceHelper.GetModulesPluggedInRacks(graph, device);
      var groups = articleGroups.ToList();
      foreach (var module in modulesInDevice)
      {
        if (intersection)
        {
          if (groups.All(articleGroup => productService.IsMemberOfArticleGroup(module.Mlfb, articleGroup)))
          {
            found.Add(module);
          }
        }
        else
        {
          if (groups.Any(articleGroup => productService.IsMemberOfArticleGroup(module.Mlfb, articleGroup)))
          {
            found.Add(module);
          }
        }
      }
      return found;
    }

    /// <summary>
    /// Checks if an article has a direct network interface or if it has indirect network interfaces via another article
    /// </summary>
    /// <returns>True if the article is supporting a net, otherwise false</returns>
    public static bool IsNetworkCompatible(Article article, ISolutionGraph solutionGraph, IEnumerable<string> supportedNetworkTypes, bool depthInvestigation)
    {
      if (null == article || solutionGraph == null || supportedNetworkTypes == null) { return false; }
      var networkTypes = supportedNetworkTypes.ToList();
      //Direct networkinterface
      if (ArticleHelper.GetDirectNetworkInterfaces(solutionGraph, article).ToList().Any(networkInterface => networkTypes.Contains(networkInterface.NetworkType))) { return true; }
      // Without depth investigation, only the article's own interfaces count.
      if (!depthInvestigation) { return false; }
      //Networkinterface inside another article
      return ArticleHelper.GetDirectArticles(solutionGraph, article).Any(subArticles => IsNetworkCompatible(subArticles, solutionGraph, networkTypes, true));
    }

    /// <summary>
    /// Each interface the product service lists for the mlfb is added to the article together with
    /// its ports. Key is passed as the interface and Value as its ports. Nothing already attached
    /// to the article is removed first.
    /// </summary>
    public static void SetNetworkInterfacesAndPortsToArticle(this Article article, ISolutionGraph solutionGraph, IProductService productService)
    {
      if (null == article) { throw new ArgumentNullException("article"); }
      if (solutionGraph == null) { throw new ArgumentNullException("solutionGraph"); }
      if (productService == null) { throw new ArgumentNullException("productService"); }
      var networkinterfacesWithPorts =
        productService.GetNetworkInterfacesWithNetworkPorts(article.Mlfb);
      // An mlfb without interfaces leaves the article unchanged.
      if (!networkinterfacesWithPorts.Any()) { return; }
      foreach (var networkInterface in networkinterfacesWithPorts)
      {
        ArticleHelper.AddNetworkInterfaceAndPorts(solutionGraph, article, networkInterface.Key, networkInterface.Value);
      }
    }
  }

  /// <summary>
  /// Marked serializable, with the protected serialization constructor, so the exception can be
  /// rebuilt through .NET runtime serialization.
  /// </summary>
  [Serializable]
  public class SolutionProductHelperException : Exception
  {
    public SolutionProductHelperException() { }
    public SolutionProductHelperException(string message) : base(message) { }
    public SolutionProductHelperException(string message, Exception inner) : base(message, inner) { }

    protected SolutionProductHelperException(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }
}
