/*
 * Turns a solution graph into AutomationML by filling a caller-supplied CAEX file and serializing
 * it to a stream. Export runs one fixed sequence. It clones the graph, gives identifiables without
 * an id a new one and makes device names unique. It then builds the instance hierarchy from the
 * solution project and adds subnets, devices, nested project folders and links, then adapts module
 * names and serializes. The clone and the CAEX file live in fields that every private step reads,
 * so those steps only work after Export has set them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.SelectionTool.Platform.AutomationMl.Export;
using Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices;
using Cyravex.SelectionTool.Platform.AutomationMl.Export.Network;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;
using Cyravex.SelectionTool.Platform.AutomationMl.ValueObjects;
using System.IO;
using Device = Cyravex.Business.SelectionTool.Model.Device;
using AutomationMlDevice = Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl
{
    /// <summary>
    ///     Helper class for AutomationML export
    /// </summary>
        internal class AutomationMlExport
        {
            /// <summary>
            /// The ipc service
            /// </summary>
            private readonly IIpcService _ipcService;
            private readonly IProductService _productService;

            /// <summary>
            /// Set by Export and read by every private step; it is null before the first Export and
            /// after Dispose.
            /// </summary>
            private CAEXFile _caexFile;
            /// <summary>
            /// Clone made in Export; ids and renamed device names are written to this copy and read
            /// by all converters.
            /// </summary>
            private ISolutionGraph _localSolutionGraph;

            /// <summary>
            /// Only stores the services; the IPC service is passed on to the IPC device converter
            /// and used nowhere else.
            /// </summary>
            public AutomationMlExport(IProductService productService, IIpcService ipcService)
            {
                _productService = productService;
                _ipcService = ipcService;
            }

            /// <summary>
            /// Runs once, after all devices and folders are in the CAEX file, over the devices read
            /// back from it.
            /// </summary>
            private void AdaptModuleNames(IEnumerable<AutomationMlDevice> devices)
            {
                var deviceRenameHelper = new DeviceRenameHelper();
                deviceRenameHelper.AdaptModuleNames(devices);
            }

            private void AddAsiConnections(ISolutionGraph solutionGraph)
            {
                new AsiExportConverter(solutionGraph, _caexFile).AddItems();
            }

            /// <summary>
            /// Adds the devices.
            /// </summary>
            private void AddDevices(Project project, bool exportAccessories, ProfibusSystemCounter profibusSystemCounter)
            {
                // Unlike AddProjectInfo, a missing project here is reported as an
                // AutomationMlException.
                if (project == null)
                {
                    throw new AutomationMlException("project is not set.");
                }

            // Devices of the given project itself; devices of sub-projects are added by
            // AddGroupsWithDevicesInDocument.
            var devices = ProjectHelper.GetDevices(_localSolutionGraph, project, false);
            // Relies on AddProjectInfo having built the hierarchy; Enumerable.First throws
            // InvalidOperationException if either sequence is empty.
            var mainInstanceHierarchy = _caexFile.InstanceHierarchy.First().InternalElement.First();

	        foreach (var device in devices)
	        {
		        var automationDevice = GetDeviceWithItems(device, exportAccessories, profibusSystemCounter);
                
		        // A device whose converter yields nothing or no type identifier is left out of the
		        // document.
		        if (automationDevice == null) continue;

		        // InternalElement is an array, so it is copied to a list, extended and written
		        // back for each device.
		        var allItems = mainInstanceHierarchy.InternalElement.ToList();
		        allItems.Add(automationDevice);
		        mainInstanceHierarchy.InternalElement = allItems.ToArray();
	        }
        }

            /// <summary>
            /// Adds the groups with devices in document.
            /// </summary>
            private void AddGroupsWithDevicesInDocument(Project project, bool exportAccessories, ProfibusSystemCounter profibusSystemCounter)
            {

            // Same root element that AddDevices appends to, so project folders end up next to the
            // top-level devices.
            var mainInstanceHierarchy = _caexFile.InstanceHierarchy.First().InternalElement.First();
            var internalElements = mainInstanceHierarchy.InternalElement.ToList();

            // Each direct sub-project of the solution becomes its own top-level folder.
            var projects = SolutionHelper.GetProjects(_localSolutionGraph, project).ToList();
            foreach (var innerProject in projects)
            {

                var userFolder = AutomationMlFactory.CreateDeviceUserFolder(innerProject);
                // The recursive call returns the elements passed in plus the new folder, so the
                // list grows by one folder per sub-project.
                internalElements = AddGroupsWithDevicesRecursive(innerProject, internalElements.ToArray(), userFolder, exportAccessories, profibusSystemCounter).ToList();
            }

            mainInstanceHierarchy.InternalElement = internalElements.ToArray();

            }

            /// <summary>
            /// Fills userFolder with the project's devices and, recursively, with one folder per
            /// sub-project, and returns the given elements with userFolder appended.
            /// </summary>
            private IEnumerable<InternalElementType> AddGroupsWithDevicesRecursive(Project project, IEnumerable<InternalElementType> internalElement, DeviceUserFolder userFolder, bool exportAccessories, ProfibusSystemCounter profibusSystemCounter)
            {
            var retVal = internalElement.ToList();

            // The folder is added by reference; its content is assigned later in this method and
            // is still visible through this list.
            retVal.Add(userFolder);

            var devices = ProjectHelper.GetDevices(_localSolutionGraph, project, false);
            var userFolderInternalElement = userFolder.InternalElement.ToList();

            // Devices without a usable AutomationML element are dropped by the null filter.
            userFolderInternalElement.AddRange(
                        devices.Select(device => GetDeviceWithItems(device, exportAccessories, profibusSystemCounter))
                            .Where(automationDevice => automationDevice != null));

            var innerProjects = SolutionHelper.GetProjects(_localSolutionGraph, project).ToList();

            if (innerProjects.Any())
            {
                foreach (var innerProject in innerProjects)
	            {
                    var innerUserFolder = AutomationMlFactory.CreateDeviceUserFolder(innerProject);
                    // Each call gets the new folder's own starting elements and returns them plus
                    // that folder, and the result is appended here, so folders nest the way
                    // projects do.
                    userFolderInternalElement.AddRange(AddGroupsWithDevicesRecursive(innerProject, innerUserFolder.InternalElement, innerUserFolder, exportAccessories, profibusSystemCounter));
                }
	        }

            // Written back only after all devices and sub-folders have been collected.
            userFolder.InternalElement = userFolderInternalElement.ToArray();

                return retVal.ToArray();
            }

            /// <summary>
            /// Called after all devices and folders are in the CAEX file; the four link kinds are
            /// added in this order.
            /// </summary>
            private void AddLinks()
            {
                AddProfinetConnections(_localSolutionGraph);
                AddProfibusConnections(_localSolutionGraph);
                AddAsiConnections(_localSolutionGraph);
                AddPortConnections(_localSolutionGraph);
            }

            private void AddPortConnections(ISolutionGraph solutionGraph)
            {
                new PortExportConverter(solutionGraph, _caexFile).AddItems();
            }

            private void AddProfibusConnections(ISolutionGraph solutionGraph)
            {
                new ProfibusExportConverter(solutionGraph, _caexFile).AddItems();
            }

            private void AddProfinetConnections(ISolutionGraph solutionGraph)
            {
                new ProfinetExportConverter(solutionGraph, _caexFile).AddItems();
            }

            /// <summary>
            /// Adds the project info.
            /// </summary>
            private void AddProjectInfo(Project project)
            {
                // Throws a plain Exception rather than an AutomationMlException.
                if (project == null)
                {
                    throw new Exception("project is null for documentinfo.");
                }

                var automationProject = AutomationMlFactory.CreateProject(project);
                var instance = AutomationMlFactory.CreateInstanceHierarchy(project.Name,
                                                                                automationProject.Yield());
                // Replaces whatever hierarchies the caller's file held with exactly one; later
                // steps append to the first internal element of this hierarchy.
                _caexFile.InstanceHierarchy = instance.Yield().ToArray();
            }

            private void AddSubnets()
            {
                // Runs before any device is added, right after the project hierarchy exists.
                new SubnetExportConverter(_localSolutionGraph, _productService, _caexFile).AddItems();
            }

            private static ISolutionGraph CloneSolutionGraph(ISolutionGraph solutionGraph)
            {
                return SolutionGraphHelper.CloneGraph(solutionGraph);
            }

            /// <summary>
            /// Dispos this instance.
            /// </summary>
            public void Dispose()
            {
                // Only drops the CAEX file reference; the cloned graph stays in its field until
                // the next Export replaces it.
                _caexFile = null;
            }

            /// <summary>
            /// Exports the CAEX file.
            /// </summary>
            /// <param name="caexFile">The caex file.</param>
            /// <param name="settings"></param>
            public Stream Export(CAEXFile caexFile, ExportSettings settings)
            {
                // The caller's CAEX object is filled in place and is also what gets serialized.
                _caexFile = caexFile;

                // Reads the solution from the clone, and all later steps work on the clone as
                // well. Renaming and id assignment therefore change only the copy and never the
                // caller's graph.
                _localSolutionGraph = CloneSolutionGraph(settings.SolutionGraph);
                var solution = _localSolutionGraph.GetSolution();

                // One counter starting at 1 is passed to every device converter in this run,
                // across both AddDevices and AddGroupsWithDevicesInDocument.
                var profibusSystemCounter = new ProfibusSystemCounter(1);

                // Ids are filled and names made unique on the clone before any CAEX element is
                // created.
                FillNotExistingIds();
                RenameDuplicates();

                // Must precede AddDevices and AddGroupsWithDevicesInDocument, which look up the
                // hierarchy this creates.
                AddProjectInfo(solution);
                AddSubnets();
                AddDevices(solution, settings.ExportAccessories, profibusSystemCounter);
                AddGroupsWithDevicesInDocument(solution, settings.ExportAccessories, profibusSystemCounter);
                AddLinks();

                AdaptModuleNames(_caexFile.GetDevices());

                // Only IOException is wrapped; any other exception from serialization propagates
                // unchanged.
                try
                {
                    var serializer = new AutomationMlSerializer();
                    return serializer.Serialize(_caexFile, settings.WriterHeader);
                }
                catch (IOException ex)
                {
                    throw new AutomationMlException("Can not save CAx file.", ex);
                }
            }

            private void FillNotExistingIds()
            {
                foreach (var item in _localSolutionGraph.GetIdentifiables())
                {
                    // Identifiables with a null or empty id get a fresh one; existing ids are
                    // kept.
                    if (string.IsNullOrEmpty(item.GetAutomationMlIdProperty()))
                    {
                        item.SetAutomationMlIdProperty(AutomationMlFactory.GetNewId());
                    }
                }
            }

            private IExportConverter GetDeviceExportConverter(Device device, ProfibusSystemCounter profibusSystemCounter)
            {
            var deviceTypeId = device.DeviceTypeId;

		    // The GSD check comes first, so a GSD device uses OtherDeviceExportConverter whatever
		    // its type id says.
		    if (IsGsdDevice(device))
		    {
			    return new OtherDeviceExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
		    }

		    // A null or unlisted type id falls to the default case; ET200_ECO is listed but gets
		    // the same default converter.
		    switch (deviceTypeId)
                {
                    case "S7_1200":
                        return new S71200ExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    case "ET200_S":
                        return new Et200SExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    case "ET200_ECO":
                        return new DefaultDeviceExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    case "ET200_SP":
                        return new Et200SpExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    case "ET200_AL":
                        return new Et200AlExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    case "ET200_ISP":
                        return new Et200IspExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    case "ET200_M":
                        return new Et200MExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    case "ET200_PRO":
                        return new Et200ProExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    case "NetworkSecurity":
                    case "ScalanceX200":
                    case "ScalanceXB200":
                    case "ScalanceXC200":
                    case "ScalanceXP200":
                    case "ScalanceX300":
                    case "ScalanceXR300WG":
                        return new ScalanceExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    case "ScalanceXM400":
                    case "ScalanceX500":
                        return new ScalanceMultiRackExportConverter(_localSolutionGraph, _productService,profibusSystemCounter);
                    case "CodeReadingSystems":
                    case "IdentCommunication":
                    case "RfidSystems":
                        return new IdentExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    case "IWLAN":
                        return new IwlanExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    case "SIPLUS_HCS4200":
                        return new Hcs4200ExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    case "SIPLUS_HCS4300":
                        return new Hcs4300ExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    case "SitopPsu8600":
                        return new SitopPsu8600ExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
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
                        // The only converter that receives the IPC service.
                        return new IpcDeviceExportConverter(_localSolutionGraph, _productService, _ipcService, profibusSystemCounter);
                    case "ThinClientPro":
                    case "ThinClientEx":
                    case "IndustrialThinClients":
                        return new ThinClientDeviceExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    case "NetworkTransitions":
                        return new NetworkTransitionDeviceExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                    default:
                        return new DefaultDeviceExportConverter(_localSolutionGraph, _productService, profibusSystemCounter);
                }
            }

            private static string GetDeviceName(int counter, string deviceName)
            {
            // For example counter 3 and name "Pump" give "Pump_3".
            return $"{deviceName}{"_"}{counter}";
        }

            /// <summary>
            /// Gets the device with items.
            /// </summary>
            private AutomationMlDevice GetDeviceWithItems(Device device, bool exportAccessories, ProfibusSystemCounter profibusSystemCounter)
            {
                var converter = GetDeviceExportConverter(device, profibusSystemCounter);
                var automationDevice = converter.CreateDevice(device);

                // Covers both a null device and one with an empty type identifier; callers skip a
                // null result.
                if (string.IsNullOrEmpty(automationDevice?.TypeIdentifier))
                {
                    return null;
                }

                // The converter's items replace whatever InternalElement CreateDevice may have
                // set.
                var items = converter.GetDeviceItems(device, exportAccessories);
                automationDevice.InternalElement = items.ToArray();
                return automationDevice;
            }

            private static IEnumerable<Device> GetDuplicates(IEnumerable<Device> devices, Device device)
            {
                // Matches names exactly and case-sensitively and excludes the device itself by
                // Equals, so a device never counts as its own duplicate.
                return devices.Where(p => p.Name == device.Name).Except(device.Yield());
            }

            private static bool IsGsdDevice(Device device)
            {
                // The property must be a non-empty string; a value of any other type counts as not
                // GSD.
                return !string.IsNullOrEmpty(device.GetProperty("AutomationMlGsdDeviceTypeIdentifier") as string);
            }

            private static void RenameDevice(Device device, int counter)
            {
            var baseName = device.Name;

            // Strips the last underscore and everything after it, whatever follows: "Valve_A" and
            // "Valve_7" both become "Valve" before the counter is appended.
            if (device.Name.Contains("_"))
            {
                var pos = baseName.LastIndexOf("_", StringComparison.Ordinal);
                baseName = baseName.Remove(pos);
            }

            device.Name = GetDeviceName(counter, baseName);
        }

            private void RenameDevices(IEnumerable<Device> devicesToBeRenamed, List<Device> devices)
            {
                // One counter for the whole group, so devices renamed in the same call get
                // distinct numbers.
                var counter = 1;

                foreach (var device in devicesToBeRenamed)
                {
                    // Compared against current names, including those changed earlier in this
                    // loop.
                    var otherDevices = devices.Except(device.Yield()).ToList();
                    // Renames at least once, then keeps counting up while another device has the
                    // new name: if "Pump_1" is taken, the device becomes "Pump_2" and the counter
                    // moves on to 3.
                    do
                    {
                        RenameDevice(device, counter);
                        counter++;
                    } while (otherDevices.Any(d => d.Name == device.Name));
                }
            }

            /// <summary>
            /// Renames the duplicates.
            /// </summary>
            private void RenameDuplicates()
            {
                // The list is taken once, but GetDuplicates reads current names, so devices
                // already renamed no longer match. Three devices named "Pump": the first finds the
                // other two, which become "Pump_1" and "Pump_2" while it keeps "Pump"; later
                // passes find no duplicates.
                var devices = _localSolutionGraph.GetDevices().ToList();
                foreach (var device in devices)
                {
                    // Materialized before renaming so the set of devices to rename stays fixed
                    // while names change.
                    var duplicates = GetDuplicates(devices, device).ToList();

                    if (duplicates.Any())
                    {
                        RenameDevices(duplicates, devices);
                    }

                }
            }
        }
}
