/*
 * Static helpers for importing a hardware configuration into a solution graph. They connect
 * imported devices to Profinet or Profibus networks, and they resolve the order numbers (MLFBs) or
 * GSD-style ids found in module properties to article ids that the product service knows.
 * ConnectNetwork reads a device's property bag and master networks, then passes an address to
 * ConnectNetworkPortProfinet or ConnectNetworkPortProfibus. GetMlfbToRead is the central resolver,
 * and the device-type lookups build on it. No state is kept between calls.
 */
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Net;
using Cyravex.ServiceLocation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import
{
  public static class HwConfigImportHelper
  {
    #region Methods

    public static void ConnectNetwork(HwConfigImportDevice device, Module currentModule, ISolutionGraph solutionGraph)
    {
      // The Profinet branch runs when any value mentions IOSUBSYSTEM or any key on the device or
      // its master networks contains IPADDRESS; the Profibus check below runs independently, so
      // one device can be connected to both kinds of network.
      if (device.Properties.Values.Any(value => value != null && value.ToString().Contains("IOSUBSYSTEM")) || device.Properties.Keys.Any(key => key != null && key.Contains("IPADDRESS")) || device.MasterNetworks.Any(net => net.Properties.Keys.Any(key => key != null && key.Contains("IPADDRESS"))))
      {
        // An exact IPADDRESS key on the device itself takes precedence over any master network.
        if (device.Properties.ContainsKey("IPADDRESS"))
        {
          var ipAdressString = device.Properties.GetKeyValue("IPADDRESS") as string;
          var subnetMaskString = device.Properties.GetKeyValue("SUBNETMASK") as string;
          if (!string.IsNullOrEmpty(ipAdressString))
            ConnectNetworkPortProfinet(device, currentModule, ipAdressString, subnetMaskString, solutionGraph);
        }
        else
        {
          // The network picked here only needs a key containing IPADDRESS, but it must also hold
          // the exact IPADDRESS key for anything to be connected.
          HwConfigImportNetwork hwConfigImportNetwork = device.MasterNetworks.FirstOrDefault(net => net.Properties.Keys.Any(key => key != null && key.Contains("IPADDRESS")));
          if (hwConfigImportNetwork != null && hwConfigImportNetwork.Properties.ContainsKey("IPADDRESS"))
          {
            var ipAdressString = hwConfigImportNetwork.Properties.GetKeyValue("IPADDRESS");
            var subnetMaskString = hwConfigImportNetwork.Properties.GetKeyValue("SUBNETMASK");
            if (!string.IsNullOrEmpty(ipAdressString))
              ConnectNetworkPortProfinet(device, currentModule, ipAdressString, subnetMaskString, solutionGraph);
          }
        }
      }
      // The method returns here unless some key contains DPADDRESS or some value contains
      // DPSUBSYSTEM.
      if (!device.Properties.Keys.Any(keys => keys != null && keys.Contains("DPADDRESS")) && !device.Properties.Values.Any(value => value != null && value.ToString().Contains("DPSUBSYSTEM")))
        return;
      string dpAdressString;
      // Any key containing MASTER forces Profibus address "2", whatever DPADDRESS holds.
      if (device.Properties.Keys.Any(keys => keys != null && keys.Contains("MASTER")))
        dpAdressString = "2";
      else
        dpAdressString = device.Properties.GetKeyValue("DPADDRESS") as string;
      // dpAdressString is null when DPADDRESS is missing or its value is not a string, and then
      // nothing is connected.
      if (!string.IsNullOrEmpty(dpAdressString))
        ConnectNetworkPortProfibus(device, currentModule, dpAdressString, solutionGraph);
    }

    public static void ConnectNetworkPortProfibus(HwConfigImportDevice device, Module currentModule, string dpAdressString, ISolutionGraph solutionGraph)
    {
      // Only the module's first Profibus interface is used; a module without one is left untouched
      // and no error is raised.
      var networkInterface = solutionGraph.GetNetworkInterfaces(currentModule).FirstOrDefault(np => np.NetworkType == "Profibus");
      if (null == networkInterface)
        return;
      // Address and running mode are written before the network lookup, so they are kept even when
      // the graph has no Profibus network.
      networkInterface.Address = dpAdressString;
      networkInterface.RunningMode = device.IsMaster ? "Master" : "Slave";
      // The interface always joins the first Profibus network in the graph.
      var networkToConnect = NetworkHelper.GetNetworks(solutionGraph, "Profibus").FirstOrDefault();
      if (null == networkToConnect)
        return;
      NetworkHelper.Connect(solutionGraph, networkInterface, networkToConnect);
    }

    public static void ConnectNetworkPortProfinet(HwConfigImportDevice device, Module currentModule, string ipAdressString, string subnetMaskString, ISolutionGraph solutionGraph)
    {
      var networkInterface = solutionGraph.GetNetworkInterfaces(currentModule).FirstOrDefault(np => np.NetworkType == "Profinet");
      if (null == networkInterface)
        return;
      // The imported address is parsed from the helper's hex form into an IPAddress and stored
      // below as its dotted text.
      var ipAdress = IpAddressHelper.ParseHex(ipAdressString);
      Network networkToConnect;
      // The subnet mask is optional; when it is empty, the interface keeps its current mask.
      if (!string.IsNullOrEmpty(subnetMaskString))
      {
        IPAddress subnetMask = IpAddressHelper.ParseHex(subnetMaskString);
        networkInterface.SubnetMask = subnetMask.ToString();
      }
      networkInterface.Address = ipAdress.ToString();
      networkInterface.RunningMode = device.IsMaster ? "IoController" : "IoDevice";
      // Profinet interfaces are attached to a network of type "Ethernet", not "Profinet".
      networkToConnect = NetworkHelper.GetNetworks(solutionGraph, "Ethernet").FirstOrDefault();
      if (null == networkToConnect)
        return;
      NetworkHelper.Connect(solutionGraph, networkInterface, networkToConnect);
    }

    /// <summary>
    /// The method returns true when the text after the first colon passes Mlfbs.Check in its true
    /// mode; possibleMlfb keeps that substring even when the check fails, and stays empty when
    /// there is no colon.
    /// </summary>
    public static bool ContainsMlfbWithColonBefore(string importMlfb, out string possibleMlfb)
    {
      possibleMlfb = string.Empty;

      if (importMlfb.Contains(":"))
      {
            // This is the length of the text after the colon: for "X:123", length 5 and index 1
            // give 5-1-1 = 3, so "123" is taken from index 2.
            int validationMlfbSubstringIndex = importMlfb.Length - importMlfb.IndexOf(":", StringComparison.Ordinal) - 1;
            possibleMlfb = importMlfb.Substring(importMlfb.IndexOf(":", StringComparison.Ordinal) + 1, validationMlfbSubstringIndex);

            if (Mlfbs.Check(possibleMlfb, true))
      {
        return true;
      }
      }
      return false;
    }

    public static IEnumerable<string> CurrentGsdFilesForDeviceType(DeviceType deviceType, IProductService productService)
    {
      // ToList runs the service query at once rather than deferring it.
      return productService.GetGsdFilesForImport(deviceType.Name).ToList();
    }

    /// <summary>
    /// Only spaces are removed, so "6ES7 214" becomes "6ES7214"; a null input throws.
    /// </summary>
    public static string FormatMlfbForTst(string mlfb)
    {
      if (mlfb == null)
      {
        throw new ArgumentNullException("mlfb");
      }

      return mlfb.Replace(" ", "");
    }

    public static IEnumerable<string> GetAllGsdFiles(IProductService productService)
    {
      // SelectMany is lazy, so every enumeration of the result queries the service again for each
      // listed device type.
      return HwConfigConstants.DeviceTypesHaveGsdFile.SelectMany(deviceType => productService.GetGsdFilesForImport(deviceType.Name).ToList());
    }


    /// <summary>
    /// Modules are visited device by device in order, and duplicates are kept.
    /// </summary>
    public static IEnumerable<string> GetAllMlfbs(IEnumerable<HwConfigImportDevice> importDeviceTypes)
    {
      var mlfbs = new List<string>();
      foreach (HwConfigImportDevice hwConfigImportDeviceType in importDeviceTypes)
      {
        foreach (HwConfigImportModule hwConfigImportModule in hwConfigImportDeviceType.Modules)
        {
          // The direct cast throws if the MLFB property holds a non-string value.
          var modMlfb = (string)(hwConfigImportModule.Properties.GetKeyValue("MLFB"));
          if (modMlfb != null)
          {
            modMlfb = modMlfb.Replace(",", "").Replace(" ", "");
            // The literal is compared after its spaces are removed, the same normalisation applied
            // to the module value, so that module entry is always excluded.
            if (Mlfbs.Check(modMlfb, false) && modMlfb != "6ES7 390-1???0-0AA0".Replace(" ", ""))
            {
              mlfbs.Add(modMlfb);
            }
          }
        }
      }
      return mlfbs;
    }

    /// <summary>
    /// The device type is chosen by a case-insensitive substring match on ET200SP or ET200MP; any
    /// other text returns null, which ends the GSD route in GetMlfbToRead.
    /// </summary>
    private static DeviceType GetDeviceTypeForGsdFile(string importMlfb)
    {
      if (importMlfb.ToUpper().Contains("ET200SP"))
      {
        return new DeviceType("ET200_SP", new DeviceFamily("IoSystems"));
      }
      else if (importMlfb.ToUpper().Contains("ET200MP"))
      {
        return new DeviceType("ET200_MP", new DeviceFamily("IoSystems"));
      }
      return null;
    }

    /// <summary>
    /// The first module whose resolved MLFB is in article group Cpu or Interfacemodule is
    /// preferred. Failing that, the last usable module is used.
    /// </summary>
    public static string GetDeviceTypeForHwConfigImportDevice(HwConfigImportDevice device, IProductService productService)
    {
      string deviceTypeID = string.Empty;

      // Because ToList comes before FirstOrDefault, GetMlfbToRead runs for every module with an
      // MLFB, not only up to the first match.
      var mlfb =
        device.Modules.Where(
          module => module.Properties.ContainsKey("MLFB") && module.Properties.GetKeyValue("MLFB") != null)
          .Select(module => GetMlfbToRead(null, module.Properties.GetKeyValue("MLFB").ToString().Replace(",", "").Trim(), productService))
          .ToList().FirstOrDefault(mlfbToRead => productService.IsMemberOfArticleGroup(mlfbToRead, "Cpu") || productService.IsMemberOfArticleGroup(mlfbToRead, "Interfacemodule"));
      if (mlfb == null)
      {
        // The fallback takes the last module with a non-empty string MLFB that differs from the
        // excluded literal; only commas are removed before that comparison, spaces are kept.
        var lastModule =
          device.Modules.Where(
            mod =>
              mod.Properties.ContainsKey("MLFB") &&
              !string.IsNullOrEmpty(mod.Properties.GetKeyValue("MLFB") as string))
            .LastOrDefault(mod => mod.Properties.GetKeyValue("MLFB").ToString().Replace(",", "") != "6ES7 390-1???0-0AA0");

        var mlfbString = lastModule?.Properties.GetKeyValue("MLFB").ToString().Replace(",", "");
        if (!string.IsNullOrEmpty(mlfbString))
        {
          var mlfbToRead = GetMlfbToRead(null, mlfbString, productService);
          // The already resolved id is passed through GetMlfbToRead again inside
          // GetDeviceTypeForMlfb.
          deviceTypeID = GetDeviceTypeForMlfb(mlfbToRead, productService);
        }
      }
      else
      {
        deviceTypeID = GetDeviceTypeForMlfb(mlfb, productService);
      }
      // The result is an empty string when no module offers an MLFB, and null when resolution or
      // the type lookup finds nothing.
      return deviceTypeID;
    }

    public static string GetDeviceTypeForMlfb(string importMlfb, IProductService productService)
    {
      string mlfb = GetMlfbToRead(null, importMlfb, productService);

      if (mlfb == null)
      {
        return null;
      }

      // Only device types from the current project's editions count, and the first name found is
      // returned.
      return
      productService.GetDeviceTypesForArticle(mlfb, EditionsFilterMode.EditionsOfCurrentProject).Select(dt => dt.Name).
        FirstOrDefault();
    }

    /// <summary>
    /// The accessory reader is keyed by the module's own Mlfb; an invalid reader gives null.
    /// </summary>
    public static string GetMlfbByCatalogItem(IProductService productService, Module currentModule, ISolutionGraph solutionGraph, string connectionTechnolgyFrontConnector, Device device, Slot currentSlot, CultureInfo currentCulture)
    {
      IAccessoryTypeReader frontConnectorReader = ServiceLocator.Current.GetInstance<IAccessoryTypeService>().GetAccessoryTypeReader(currentModule.Mlfb);
      if (!frontConnectorReader.IsValid)
      {
        return null;
      }
      frontConnectorReader.Filter(solutionGraph, device, currentSlot);
      // The group the caller names (e.g. the front connectors of the chosen connection technology)
      // is switched to where the reader offers it.
      var namedGroup = frontConnectorReader.AccessoryGroups.OfType<Cyravex.Business.ProductDefinition.Model.Structure.Group>().FirstOrDefault(group => group.Name == connectionTechnolgyFrontConnector);
      if (namedGroup != null)
      {
        frontConnectorReader.SwitchAccessoryGroup(namedGroup);
        frontConnectorReader.SimplyRunProcessor();
      }
      // The first additional accessory is returned, or null when the reader offers none.
      var frontConnector = frontConnectorReader.GetAdditionalAccessory().FirstOrDefault();
      return frontConnector;
    }

    /// <summary>
    /// Resolution order: a valid MLFB in either check mode is returned with its spaces removed; an
    /// id containing ".GS" is mapped through the HwConfigMlfb property; otherwise a device type is
    /// needed, either passed in or derived from the text, for the GSD lookups.
    /// </summary>
    public static string GetMlfbToRead(DeviceType deviceType, string importMlfb, IProductService productService)
    {
      if (importMlfb == null)
      {
        return null;
      }
      if (Mlfbs.Check(importMlfb.Trim(), true) || Mlfbs.Check(importMlfb.Trim(), false))
      {
        return FormatMlfbForTst(importMlfb.Trim());
      }
      if (IsHwConfigMlfb(importMlfb.Trim(), productService))
      {
        string trimmedMlfb = importMlfb.Trim();
        // The last character is forced to D, so "X.GSG" becomes "X.GSD"; IsHwConfigMlfb has
        // already made the same change and query.
        if (!trimmedMlfb.EndsWith("D"))
        {
          trimmedMlfb = trimmedMlfb.Substring(0, trimmedMlfb.Length - 1) + "D";
        }
        return productService.GetIdByPropertyKeyPropertyValue("HwConfigMlfb", trimmedMlfb).FirstOrDefault();
      }
      if (null == deviceType)
      {
        deviceType = HwConfigImportHelper.GetDeviceTypeForGsdFile(importMlfb);
      }
      if (null == deviceType)
      {
        return null;
      }
      // The blanked GSD lookup is tried before falling back to the id in angle brackets.
      var mlfb = productService.GetMlfbByGsdIdBlanked(deviceType.Name, importMlfb.Trim());
      if (mlfb != null)
      {
        return mlfb;
      }
      // The greedy pattern takes everything from the first "<" to the last ">", so "ET200SP <AB>"
      // yields "AB". A failed match gives an empty string, and the method then returns null.
      var gsdId = Regex.Match(importMlfb.Trim(), "(?<GsdId>\\<.+\\>)").ToString().Replace("<", "").Replace(">", "");
      if (String.IsNullOrEmpty(gsdId))
      {
        return null;
      }
      return productService.GetMlfbByGsdId(deviceType.Name, gsdId);
    }

    /// <summary>
    /// The list holds at most one entry. It is "2" when no key contains SLOT; otherwise the key is
    /// split on single spaces and the fourth token is preferred, then the second. "A 1 B 4" gives
    /// "4", and a bare "SLOT" gives an empty list.
    /// </summary>
    public static List<string> GetNetworkSlots(HwConfigImportDevice device)
    {
      var currentSubsystemId = new List<string>();

      var subsystemIdString = device.Properties.Keys.FirstOrDefault(key => key.Contains("SLOT"));
      if (subsystemIdString == null)
      {
        currentSubsystemId.Add("2");
        return currentSubsystemId;
      }
      var subsystemParts = subsystemIdString.Split(' ');
      if (subsystemParts.Length > 3 && !string.IsNullOrEmpty(subsystemParts[3]))
      {
        currentSubsystemId.Add(subsystemParts[3]);
      }
      else if (subsystemParts.Length > 1 && !string.IsNullOrEmpty(subsystemParts[1]))
      {
        currentSubsystemId.Add(subsystemParts[1]);
      }

      return currentSubsystemId;
    }

    public static bool IsHwConfigMlfb(string importMlfb, IProductService productService)
    {
      // The ".GS" test is case-sensitive, and only ids that pass it are looked up.
      if (importMlfb.Contains(".GS"))
      {
        string trimmedMlfb = importMlfb.Trim();
        if (!trimmedMlfb.EndsWith("D"))
        {
          trimmedMlfb = trimmedMlfb.Substring(0, trimmedMlfb.Length - 1) + "D";
        }
        return productService.GetIdByPropertyKeyPropertyValue("HwConfigMlfb", trimmedMlfb).Any();
      }
      return false;
    }

    public static bool MlfbIsInSelectionTool(string mlfb, IProductService productService)
    {
      return productService.IdIsArticle(mlfb);
    }

    /// <summary>
    /// Each relation key is matched as a substring of the comma- and space-free MLFB, not by
    /// equality. Matching modules receive the value object unchanged, while the device's MlfbGsdid
    /// gets the value only as a string, and null otherwise. Relations run in order, so a later key
    /// can match a value written by an earlier one.
    /// </summary>
    public static void ReplaceMlbs(
      IEnumerable<HwConfigImportDevice> importDeviceTypes, IEnumerable<KeyValuePair<string, object>> invalidMlfbsRelations)
    {
      foreach (var invalidMlfbsRelation in invalidMlfbsRelations)
      {
        foreach (HwConfigImportDevice hwConfigImportDeviceType in importDeviceTypes)
        {
          foreach (HwConfigImportModule hwConfigImportModule in hwConfigImportDeviceType.Modules.Where(mod => mod.Properties.ContainsKey("MLFB") && !string.IsNullOrEmpty(mod.Properties.GetKeyValue("MLFB") as string) && (mod.Properties.GetKeyValue("MLFB").ToString().Replace(",", "").Replace(" ", "").Contains(invalidMlfbsRelation.Key))))
          {
            hwConfigImportModule.Properties.SetKeyValue("MLFB", invalidMlfbsRelation.Value);
          }
          if (hwConfigImportDeviceType.MlfbGsdid.Replace(",", "").Replace(" ", "").Contains(invalidMlfbsRelation.Key))
          {
            hwConfigImportDeviceType.MlfbGsdid = invalidMlfbsRelation.Value as string;
          }
        }
      }
    }

    #endregion Methods
  }
}
