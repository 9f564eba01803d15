/*
 * Builds a solution graph from an already loaded automation project, and `GetImportGraph` is its
 * only public entry point. It adds the solution node and then the networks. It imports the devices
 * at the top level, then walks the device user folders depth first, turning each one into a nested
 * project. It runs the Profinet conversion and finally strips the temporary id properties. Every
 * step writes into the same graph, so the order matters: the Profinet pass and the id cleanup see
 * all imported devices only because they run last. `ImportDevices` picks one converter per device
 * from a device-type string.
 */
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Import;
using Cyravex.SelectionTool.Platform.AutomationMl.Import.Devices;
using Cyravex.SelectionTool.Platform.AutomationMl.Import.Networks;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Platform.AutomationMl
{
  internal class AutomationMlImport
  {
    /// <summary>
    /// These four values come in through the constructor and are handed unchanged to every
    /// converter this class creates.
    /// </summary>
    readonly IAccessoryTypeService _accessoryTypeService;
    readonly IAutomationProject _automationProject;
    readonly IDeviceFactoryService _deviceFactoryService;
    readonly IProductService _productService;

    public AutomationMlImport(IProductService productService, IAccessoryTypeService accessoryTypeService, IDeviceFactoryService deviceFactoryService, IAutomationProject automationProject)
    {
      _productService = productService;
      _accessoryTypeService = accessoryTypeService;
      _deviceFactoryService = deviceFactoryService;
      _automationProject = automationProject;
    }

    /// <summary>
    /// Each folder becomes a new project that is added under `project`, and the folder's devices
    /// are imported into that new project before its subfolders are visited, so the nesting of
    /// projects mirrors the nesting of folders.
    /// </summary>
    void BuildDeviceUserFoldersDevicesRecursive(ISolutionGraph solutionGraph, IEnumerable<IDeviceUserFolder> deviceUserFolders, Project project)
    {
      foreach (var deviceUserFolder in deviceUserFolders)
      {
        var newProject = SolutionFactory.CreateProject(deviceUserFolder.Name);
        SolutionHelper.AddProject(solutionGraph, project, newProject);

        var automationDevices = AutomationMlStructureHelper.GetDevices(deviceUserFolder);
        ImportDevices(solutionGraph, automationDevices, newProject);
        // `ToList` materializes the subfolders once, so that `Any` and the recursive call do not
        // enumerate the helper's result twice.
        var subDeviceUserFolders = AutomationMlStructureHelper.GetSubDeviceUserFolders(deviceUserFolder).ToList();
        if (subDeviceUserFolders.Any())
        {
          BuildDeviceUserFoldersDevicesRecursive(solutionGraph, subDeviceUserFolders, newProject);
        }
      }
    }

    /// <summary>
    /// Removes four `AutomationMl*` id properties from every identifiable in the graph once the
    /// conversion no longer needs them. The cast requires each identifiable to be a
    /// `Graph.GraphElement`, and any other type throws `InvalidCastException`.
    /// </summary>
    static void CleanUnnecessaryGuid(ISolutionGraph solutionGraph)
    {
      foreach (var identifiable in solutionGraph.GetIdentifiables())
      {
        var element = (Graph.GraphElement)identifiable;
        element.RemoveProperty("AutomationMlIoSystemId");
        element.RemoveProperty("AutomationMlNodeId");
        element.RemoveProperty("AutomationMlPortId");
        element.RemoveProperty("AutomationMlCommunicationInterfaceId");
      }
    }

    /// <summary>
    /// The Profinet converter is called with a null device and a null project, so it works over the
    /// graph it was given rather than over a single device. This is why it runs after all devices
    /// have been imported.
    /// </summary>
    void CreateProfinets(ISolutionGraph localSolutionGraph)
    {
      var profinetConverter = new ProfinetImportConverter(localSolutionGraph, _productService, _accessoryTypeService, _automationProject);
      profinetConverter.ConvertDevice(null, null);
    }

    public ISolutionGraph GetImportGraph()
    {
      // Networks are built before any device is imported, and top-level devices are attached
      // directly to `solution`, while folder devices go into the nested projects.
      var solutionGraph = new SolutionGraph();
      var solution = AutomationMlStructureHelper.GetSolution(_automationProject);
      solutionGraph.Add(solution);

      var networksConverter = new NetworkImportConverter(solutionGraph);
      networksConverter.BuildNetworks(_automationProject, solution);

      var automationDevices = AutomationMlStructureHelper.GetDevices(_automationProject);
      ImportDevices(solutionGraph, automationDevices, solution);
      var automationDeviceUserFolders = AutomationMlStructureHelper.GetDeviceUserFolders(_automationProject);
      BuildDeviceUserFoldersDevicesRecursive(solutionGraph, automationDeviceUserFolders, solution);

      CreateProfinets(solutionGraph);
      CleanUnnecessaryGuid(solutionGraph);
      return solutionGraph;
    }

    /// <summary>
    /// The device-type string chooses the converter, and each converter then adds its device under
    /// `project`.
    /// </summary>
    void ImportDevices(ISolutionGraph solutionGraph, IEnumerable<IDevice> automationDevices, Project project)
    {
      foreach (var automationDevice in automationDevices)
      {
        var deviceType = AutomationMlStructureHelper.GetAutomationDeviceType(automationDevice);
        // A GSD device is forced to "OtherDevice" whatever type it reported, so it always ends up
        // in `OtherDeviceImportConverter`.
        if (AutomationMlStructureHelper.IsGsdDevice(automationDevice))
        {
          deviceType = "OtherDevice";
        }

        IImportConverter converter;
        // A null or empty type is replaced by "UnknownDeviceType" and converted at once, so this
        // branch never reaches the refinements or the switch below.
        if (string.IsNullOrEmpty(deviceType))
        {
          deviceType = "UnknownDeviceType";
          converter = new UnknownDeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
          converter.ConvertDevice(automationDevice, project);
        }
        else
        {
          // The four refinements ask the helper for a more specific type based on the device's
          // articles. When the helper returns null, `??` keeps the original string. In that case
          // "ET200_ECO", "S7_1500" and "S7_300" have no case in the switch and fall to the default
          // converter, while "ScalanceX200" still reaches the Scalance converter.
          if (deviceType == "ET200_ECO")
          {
            deviceType = AutomationMlStructureHelper.GetCorrectEt200EcoDeviceTypeByArticles(_productService, automationDevice) ?? deviceType;
          }

          if (deviceType == "ScalanceX200")
          {
            deviceType = AutomationMlStructureHelper.GetCorrectScalanceX200DeviceTypeByArticles(_productService, automationDevice) ?? deviceType;
          }

          if (deviceType == "S7_1500")
          {
            deviceType = AutomationMlStructureHelper.GetCorrectS71500DeviceTypeByArticles(_productService, automationDevice) ?? deviceType;
          }

          if (deviceType == "S7_300")
          {
            deviceType = AutomationMlStructureHelper.GetCorrectS7300DeviceTypeByArticles(_productService, automationDevice) ?? deviceType;
          }

          // Types not listed here, including any refined value without a case, go to
          // `DefaultDeviceImportConverter`, so every non-empty type gets a converter.
          switch (deviceType)
          {
            case "S7_1200":
              converter = new S71200DeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            case "ET200_M":
              converter = new Et200MDeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            case "ET200_SP":
              converter = new Et200SpDeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            case "ET200_S":
              converter = new Et200SDeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            case "ET200_AL":
              converter = new Et200AlDeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            case "ET200_PRO":
              converter = new Et200ProDeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            case "ET200_ISP":
              converter = new Et200IspDeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            case "SIPLUS_HCS4200":
              converter = new Hcs4200DeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            case "SIPLUS_HCS4300":
              converter = new Hcs4300DeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            case "SimocodeProS":
              converter = new SimocodeProSDeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            // Each of these network component types, and "NetworkSecurity", shares one converter.
            // The exact type string is passed through, so the converter can tell them apart.
            case "ScalanceX200":
            case "ScalanceXF200":
            case "ScalanceXB200":
            case "ScalanceXC200":
            case "ScalanceXP200":
            case "ScalanceX300":
            case "ScalanceX500":
            case "ScalanceXR300WG":
            case "NetworkSecurity":
              converter = new ScalanceDeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            // "ScalanceXM400" has its own converter, separate from the other Scalance types above.
            case "ScalanceXM400":
              converter = new ScalanceMultiRackDeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            case "IWLAN":
              converter = new IwlanDeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            case "CodeReadingSystems":
            case "IdentCommunication":
            case "RfidSystems":
              converter = new IdentImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            case "BoxIpc227E":
            case "BoxIpc427D":
            case "BoxIpc427E":
            case "BoxIpc627D":
            case "BoxIpc827D":
            case "FieldPgM4":
            case "FieldPgM5":
            case "IndustrialFlatPanel":
            case "IndustrialFlatPanelWide":
            case "PanelIpc277E":
            case "PanelIpc477D":
            case "PanelIpc477DPro":
            case "PanelIpc477E":
            case "PanelIpc677D":
            case "PanelPcEx2":
            case "PanelPcExOg":
            case "RackIpc547G":
            case "RackIpc347E":
            case "RackIpc547E":
            case "RackIpc647D":
            case "RackIpc847D":
              converter = new IpcDeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            case "OtherDevice":
              converter = new OtherDeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
            default:
              converter = new DefaultDeviceImportConverter(solutionGraph, _productService, _accessoryTypeService, _deviceFactoryService, _automationProject, deviceType);
              break;
          }
          // One `ConvertDevice` call serves every branch of the switch.
          converter.ConvertDevice(automationDevice, project);
        }
      }
    }
  }
}
