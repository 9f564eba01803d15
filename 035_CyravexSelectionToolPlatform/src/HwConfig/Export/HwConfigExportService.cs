/*
 * Exports the hardware configuration for a selected network or device as text written to one or
 * more files. Export starts a buffer with a header and resolves the selection into network
 * groupings of masters and slaves. It then sends each device to a type-specific helper through
 * ExportDeviceByDeviceType, which appends that device's section to the shared buffer. The buffer
 * is flushed to disk whenever a new output file is started and once more at the end. The current
 * file path is kept in _filename and replaced by a suffixed path each time the output moves to a
 * new file, so suffixes build on one another.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.SelectionTool.Platform.HwConfig.Export.ET200Helper;
using Cyravex.SelectionTool.Platform.HwConfig.Export.S7Helper;

namespace Cyravex.SelectionTool.Platform.HwConfig.Export
{
  /// <summary>
  /// Holds the solution graph and product service for lookups, plus the output path, which changes
  /// during a single export.
  /// </summary>
  public class HwConfigExportService : IHwConfigExportService
  {
    readonly ISolutionGraph _solutionGraph;
    readonly IProductService _productService;
    /// <summary>
    /// Set by Export and reassigned by CreateNewFileName as output splits into several files, so it
    /// must be set before any write.
    /// </summary>
    string _filename;

    public HwConfigExportService(ISolutionGraph solutionGraph, IProductService productService)
    {
      _solutionGraph = solutionGraph;
      _productService = productService;
    }

    /// <summary>
    /// A Network selection, or a Device that sits on at least one network, goes through the network
    /// path; a Device with no network goes through the single-device path. Other kinds of
    /// identifiable write no file.
    /// </summary>
    public void Export(string filename, Identifiable selectedIdentifiable, string hwConfigIntegrationEngineeringSystemResult)
    {
      _filename = filename;
      StringBuilder stringBuilder = new StringBuilder();
      // The header is appended only here, at the start of the first buffer.
      HwConfigWriter.WriteHeader(stringBuilder);
      // Collect objects that need to be exported
      if (selectedIdentifiable is Network)
      {
        ExportIdentifiableWithNetwork(GetHwConfigNetworks(_solutionGraph, selectedIdentifiable as Network), stringBuilder, hwConfigIntegrationEngineeringSystemResult);
      }
      else if (selectedIdentifiable is Device)
      {
        Device device = selectedIdentifiable as Device;
        if (NetworkHelper.GetNetworks(_solutionGraph, device).Any())
        {
          ExportIdentifiableWithNetwork(GetHwConfigNetworks(_solutionGraph, device), stringBuilder, hwConfigIntegrationEngineeringSystemResult);
        }
        else
        {
          ExportDevice(device, stringBuilder, hwConfigIntegrationEngineeringSystemResult);
        }
      }
    }

    private void ExportDevice(Device device, StringBuilder stringBuilder, string hwConfigIntegrationEngineeringSystemResult)
    {
      // Without a network there is no network context or network list, and the IO address starts
      // at 1.
      ExportDeviceByDeviceType(stringBuilder, device, null, null, 1, hwConfigIntegrationEngineeringSystemResult);
      System.IO.File.WriteAllText(_filename, stringBuilder.ToString());
    }

    private void ExportIdentifiableWithNetwork(IEnumerable<HwConfigNetwork> networks, StringBuilder stringBuilder, string hwConfigIntegrationEngineeringSystemResult)
    {
      // Declared outside the network loop, so a master that is also the last master seen in the
      // previous network is not exported a second time.
      Device previousMaster = null;
      int counter = 1;
      foreach (HwConfigNetwork hwConfigNetwork in networks)
      {
        // A slave counts as having a CPU when any module plugged into its racks belongs to the
        // "Cpu" article group. These slaves are left out of the shared buffer and each gets its
        // own file below.
        IEnumerable<Device> slavesWithCpu =
          hwConfigNetwork.Slaves.Where(
            dev => DeviceHelper.GetModulesPluggedInRacks(_solutionGraph, dev).Any(mod => _productService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")));
        // Union puts masters first and drops duplicates, so a device that is both master and
        // CPU-less slave appears once.
        IEnumerable<Device> devices = hwConfigNetwork.Masters.Union(
          hwConfigNetwork.Slaves.Where(sl => !slavesWithCpu.Contains(sl)));
        // Customer only wants to export one master per file
        int ioAdress = 1;
        foreach (Device device in devices)
        {
          //Write Masters and Slaves that have no Cpu but were connected to as an Slave
          if (device != previousMaster)
          {
            ExportDeviceByDeviceType(stringBuilder, device, hwConfigNetwork, networks, ioAdress, hwConfigIntegrationEngineeringSystemResult);
            // On Ethernet every exported device takes the next address. For example, with master M
            // and slaves A and B, they receive 1, 2 and 3.
            if (hwConfigNetwork.Network.NetworkType == "Ethernet")
            {
              ioAdress++;
            }
          }
          if (hwConfigNetwork.Masters.Contains(device))
          {
            // A master that differs from the last one flushes the buffer to the current file and
            // starts a new file, for example cfg.cfg and then cfg_slave1.cfg. Ethernet also skips
            // one more address here.
            if (previousMaster != null && previousMaster != device)
            {
              System.IO.File.WriteAllText(_filename, stringBuilder.ToString());
              _filename = CreateNewFileName(_filename, "slave" + counter);
              stringBuilder.Clear();
              if (hwConfigNetwork.Network.NetworkType == "Ethernet")
              {
                ioAdress++;
              }
              counter++;
            }
            previousMaster = device;
          }
        }
        //Write Slaves that have a Cpu, each into its own file
        foreach (Device device in slavesWithCpu)
        {
          // The current buffer is written out before switching, so content gathered so far stays
          // in the earlier file.
          System.IO.File.WriteAllText(_filename, stringBuilder.ToString());
          _filename = CreateNewFileName(_filename, "slave" + counter);
          stringBuilder.Clear();
          ExportDeviceByDeviceType(stringBuilder, device, hwConfigNetwork, networks, ioAdress, hwConfigIntegrationEngineeringSystemResult);
        }
        // On Profibus the address advances once per network rather than once per device.
        if (hwConfigNetwork.Network.NetworkType == "Profibus")
        {
          ioAdress++;
        }
      }
      // Final flush of whatever the last file's buffer holds.
      System.IO.File.WriteAllText(_filename, stringBuilder.ToString());
    }

    /// <summary>
    /// Writes a comment line naming the device and its type id, then delegates by type id. Any type
    /// id not listed adds only that line.
    /// </summary>
    private void ExportDeviceByDeviceType(StringBuilder stringBuilder, Device device, HwConfigNetwork hwConfigNetwork, IEnumerable<HwConfigNetwork> networks, int ioAdress, string hwConfigIntegrationEngineeringSystemResult)
    {
      HwConfigWriter.WriteLineBreak(stringBuilder);
      stringBuilder.Append("#" + device.Name + " (" + device.DeviceTypeId + ")");

      switch (device.DeviceTypeId)
      {
        case "S7_300":
          ExportHelperS7300.ExportDevice(stringBuilder, device, hwConfigNetwork, networks, ioAdress, _solutionGraph, _productService);
          break;
        case "S7_400":
          ExportHelperS7400.ExportDevice(stringBuilder, device, hwConfigNetwork, networks, ioAdress, _solutionGraph, _productService);
          break;
        case "ET200_AL":
          ExportHelperEt200Al.ExportDevice(stringBuilder, device, hwConfigNetwork, networks, ioAdress, _solutionGraph, _productService);
          break;
        case "ET200_S":
          ExportHelperET200S.ExportDevice(stringBuilder, device, hwConfigNetwork, networks, ioAdress, _solutionGraph, _productService);
          break;
        case "ET200_SP":
          // Only the ET200_SP helper receives the engineering-system result string.
          ExportHelperEt200Sp.ExportDevice(stringBuilder, device, hwConfigNetwork, networks, ioAdress, _solutionGraph, _productService, hwConfigIntegrationEngineeringSystemResult);
          break;
        case "ET200_ISP":
          ExportHelperET200ISP.ExportDevice(stringBuilder, device, hwConfigNetwork, networks, ioAdress, _solutionGraph, _productService);
          break;
        case "ET200_PRO":
          ExportHelperET200PRO.ExportDevice(stringBuilder, device, hwConfigNetwork, networks, ioAdress, _solutionGraph, _productService);
          break;
        case "ET200_ECO":
          ExportHelperET200ECO.ExportDevice(stringBuilder, device, hwConfigNetwork, networks, ioAdress, _solutionGraph, _productService);
          break;
        case "ET200_ECOPN":
          ExportHelperET200ECOPN.ExportDevice(stringBuilder, device, hwConfigNetwork, networks, ioAdress, _solutionGraph, _productService);
          break;
        case "ET200_MP":
          ExportHelperET200Mp.ExportDevice(stringBuilder, device, hwConfigNetwork, networks, ioAdress, _solutionGraph, _productService);
          break;
        case "ET200_M":
          ExportHelperET200M.ExportDevice(stringBuilder, device, hwConfigNetwork, networks, ioAdress, _solutionGraph, _productService);
          break;
      }
    }
    /// <summary>
    /// Collects all relevant information of all networks that the given device sits on
    /// </summary>
    /// <param name="solutionGraph">the solution graph</param>
    /// <param name="device">the given device</param>
    /// <returns>An enumeration of all relevant network information</returns>
    private IEnumerable<HwConfigNetwork> GetHwConfigNetworks(ISolutionGraph solutionGraph, Device device)
    {
      // One HwConfigNetwork is built for each network the device is connected to.
      List<HwConfigNetwork> networks = new List<HwConfigNetwork>();
      IEnumerable<Network> graphNetworks = NetworkHelper.GetNetworks(solutionGraph, device);
      foreach (Network graphNetwork in graphNetworks)
      {
        List<Device> masters = NetworkHelper.GetMasterDevices(solutionGraph, _productService, graphNetwork, device).ToList();
        // Slaves are all connected devices minus the masters, compared by Id rather than by
        // reference.
        IEnumerable<Device> slaves = NetworkHelper.GetConnectedDevices(solutionGraph, graphNetwork).Where(dev => !masters.Exists(mast => mast.Id == dev.Id));
        networks.Add(new HwConfigNetwork(masters, slaves, graphNetwork));
      }
      return networks;
    }

    /// <summary>
    /// Collects all relevant information of the given network
    /// </summary>
    /// <param name="solutionGraph">the solution graph</param>
    /// <param name="network">the given network</param>
    /// <returns>An enumeration of all relevant network information</returns>
    private IEnumerable<HwConfigNetwork> GetHwConfigNetworks(ISolutionGraph solutionGraph, Network network)
    {
      List<HwConfigNetwork> networks = new List<HwConfigNetwork>();
      // For a network selection, masters are looked up without a device, and the result always
      // holds exactly one entry.
      List<Device> masters = NetworkHelper.GetMasterDevices(solutionGraph, _productService, network, null).ToList();
      IEnumerable<Device> slaves = NetworkHelper.GetConnectedDevices(solutionGraph, network).Where(dev => !masters.Exists(mast => mast.Id == dev.Id));
      networks.Add(new HwConfigNetwork(masters, slaves, network));
      return networks;
    }

    /// <summary>
    /// Inserts "_" plus the addition before the extension. For example, C:\out\cfg.cfg with
    /// "slave2" gives C:\out\cfg_slave2.cfg. Because the caller passes the previous result back in,
    /// later names keep earlier suffixes, as in cfg_slave1_slave2.cfg.
    /// </summary>
    private static string CreateNewFileName(string path, string addition)
    {
      string directory = Path.GetDirectoryName(path);
      string fileName = Path.GetFileNameWithoutExtension(path);
      string extension = Path.GetExtension(path);
      // The directory and file name are joined with a literal backslash, not Path.Combine.
      return directory + @"\" + fileName + "_" + addition + extension;
    }
  }
}
