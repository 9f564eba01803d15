/*
 * Turns imported AutomationML IO-system links into Profinet connections between devices in the
 * local solution graph. For each link, ConvertDevice finds the controller interface by matching
 * the link's target id against the "AutomationMlIoSystemId" property, and the device interface by
 * matching its source id against "AutomationMlCommunicationInterfaceId". It then marks both
 * interfaces as Profinet, finds their parent devices, and records the IO-device flag and the
 * controller through IoControllerHelper. The communication-interface ids are removed only after
 * every link is processed, because the device-side lookup depends on them.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Base.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Networks
{
  internal class ProfinetImportConverter : ImportConverterBase
  {
    public ProfinetImportConverter(ISolutionGraph localSolutionGraph, IProductService productService, IAccessoryTypeService accessoryTypeService, IAutomationProject automationProject)
      : base(localSolutionGraph, productService, accessoryTypeService, automationProject)
    {
    }

    //entfernt die Eigenschaft "AutomationMlCommunicationInterfaceId" aus allen Elementen dieses Projekts
    private void ClearCommunicationInterfaceGuids()
    {
      // Runs over every identifiable in the graph; after this no interface can be matched by
      // GetIoDeviceNetworkInterface any more.
      foreach (var identifiable in LocalSolutionGraph.GetIdentifiables())
        identifiable.RemoveProperty("AutomationMlCommunicationInterfaceId");
    }

    public override void ConvertDevice(IDevice automationDevice, Project tstProject)
    {
      //nach Profinet-Links suchen

      IEnumerable<IInternalLink> ioDeviceLinks = GetIoDeviceLinks();
      // Any link whose interface or parent cannot be resolved is skipped silently and the loop
      // goes on with the next one.
      foreach (IInternalLink ioDeviceLink in ioDeviceLinks)
      {
        //nach IO-Controller Kommunikationsschnittstelle suchen
        NetworkInterface ioControllerNetworkInterface = GetIoControllerNetworkInterface(ioDeviceLink);
        if (ioControllerNetworkInterface == null)
          continue;

        //Kommunikationsschnittstellen-Typ auf "Profinet" setztem
        if (ioControllerNetworkInterface.NetworkType != "Ethernet" && ioControllerNetworkInterface.NetworkType != "Profinet")
          continue;

        // This runs before the device side is resolved, so the controller interface stays
        // converted even if the link is skipped further down.
        SetProfinetType(ioControllerNetworkInterface);

        //Elternteil (Controller) / Zuliefergerät zur Kommunikationsschnittstelle suchen
        Device ioController = LocalSolutionGraph.GetParent<Device>(ioControllerNetworkInterface);
        if (ioController == null)
          continue;

        NetworkInterface ioDeviceNetworkInterface = GetIoDeviceNetworkInterface(ioDeviceLink);
        if (ioDeviceNetworkInterface == null)
          continue;

        SetProfinetType(ioDeviceNetworkInterface);

        //Elternteil (Device) / Device zur Kommunikationsschnittstelle suchen
        Device ioDevice = LocalSolutionGraph.GetParent<Device>(ioDeviceNetworkInterface);
        if (ioDevice == null)
          continue;

        //Produkint "IO Device" setzen
        IoControllerHelper.SetIoDevice(LocalSolutionGraph, ProductService, ioDevice, true);

        //IO-Controller am IO-Device setzen
        IoControllerHelper.SetIoController(LocalSolutionGraph, ProductService, ioDevice, ioController);
      }

      // Must stay after the loop: clearing earlier would make every later device-interface lookup
      // return null.
      ClearCommunicationInterfaceGuids();
    }

    private NetworkInterface GetIoControllerNetworkInterface(IInternalLink ioDeviceLink)
    {
      //IO-System Kommunikationsschnittstellen ID aus dem Link ermitteln
      string ioSystemId = ioDeviceLink.TargetId;
      if (string.IsNullOrEmpty(ioSystemId))
        return null;

      // If several interfaces carry the same IO-system id, the first one in enumeration order is
      // used.
      return LocalSolutionGraph.GetIdentifiables<NetworkInterface>()
        .FirstOrDefault(i => (i.Properties.GetKeyValue("AutomationMlIoSystemId") as string) == ioSystemId);
    }

    private IEnumerable<IInternalLink> GetIoDeviceLinks()
    {
      // Only links whose target type is exactly "LogicalEndPoint_IoSystem" count as IO-device
      // links.
      return AutomationProjectInternalLinks.Where(link => 
        !string.IsNullOrEmpty(link.TargetId) && 
        !string.IsNullOrEmpty(link.TargetType) && 
        link.TargetType == "LogicalEndPoint_IoSystem");
    }

    private NetworkInterface GetIoDeviceNetworkInterface(IInternalLink ioDeviceLink)
    {
      //Kommunikationschnittstellen Id aus dem Link ermitteln
      string networkInterfaceId = ioDeviceLink.SourceId;
      if (string.IsNullOrEmpty(networkInterfaceId))
        return null;

      return LocalSolutionGraph.GetIdentifiables<NetworkInterface>()
        .FirstOrDefault(i => (i.Properties.GetKeyValue("AutomationMlCommunicationInterfaceId") as string) == networkInterfaceId);
    }

    private static void SetProfinetType(INetworkInterface networkInterface)
    {
      // Returns early when the type is already Profinet; "Ethernet", an empty or any other value
      // is overwritten with "Profinet".
      if (!string.IsNullOrEmpty(networkInterface.NetworkType) && networkInterface.NetworkType == "Profinet")
        return;

      //Ethernet in Profinet umwandeln
      networkInterface.NetworkType = "Profinet";
    }
  }
}
