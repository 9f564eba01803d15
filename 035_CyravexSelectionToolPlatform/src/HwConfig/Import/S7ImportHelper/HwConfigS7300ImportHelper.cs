/*
 * Rebuilds an S7-300 controller in the solution graph from one imported hardware configuration
 * device. ImportDevice adds a new device to the project and creates a central rack through
 * CreateRack. It then walks the imported modules in order, carrying a current rack and the last
 * placed slot number from one iteration to the next. Each module is resolved to an MLFB, checked
 * against the catalog and plugged into the slot whose name matches its SLOT value. Front
 * connectors, cables or a fixed CPU accessory are then attached according to the module's article
 * groups, and rack marker entries switch to a newly created extension rack. After the loop the
 * device gets the Siplus catalog flag when any plugged module is in that article group.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using static Cyravex.Business.SelectionTool.Model.Mlfbs;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Logging;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import.S7ImportHelper
{
    /// <summary>
    /// Stateless: every method receives the graph and services it works on as parameters.
    /// </summary>
    public static class HwConfigS7300ImportHelper
    {
        /// <summary>
        /// Creates the rack.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="isCentralRack">if set to <c>true</c> [is central rack].</param>
        /// <returns></returns>
        public static Rack CreateRack(Device device, ISolutionGraph solutionGraph, IProductService productService, bool isCentralRack = false)
        {
            // The rack article is always the first entry of HwConfigConstants.S7300Racks and is
            // never taken from the imported data, and its RackLength property is set to "Auto".
            var rack = solutionGraph.CreateRack(device, HwConfigConstants.S7300Racks.FirstOrDefault());
            rack.Properties.Add("RackLength", "Auto");
            // The rack type feeds the slot type query below, so central and extension racks can
            // get different slots from the same rack article.
            rack.RackType = isCentralRack ? GraphProperties.Rack.RackType.Central : GraphProperties.Rack.RackType.Extension;

            // Slots are added in the order the product service returns them. ImportDevice places a
            // module only when a slot's Name equals the module's cleaned SLOT text.
            foreach (var slotType in productService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rack.RackType).ToList())
            {
                var slot = SolutionFactory.CreateSlot(slotType);
                solutionGraph.AddSlot(rack, slot);
            }
            return rack;
        }

        /// <summary>
        /// Maps the imported connection technology to a front connector group: "ScrewContacts"
        /// gives the screw group, and any other value, including null, gives the spring group.
        /// </summary>
        private static string GetConnectionTechnolgyFrontConnectorGroup(string connectionTechnology)
        {
            switch (connectionTechnology)
            {
                case "ScrewContacts":
                    return ArticleGroup.FrontConnectorScrewContacts;
                default:
                    return ArticleGroup.FrontConnectorSpringContacts;
            }
        }
        /// <summary>
        /// Gsds the file names.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <returns></returns>
        public static IEnumerable<string> GsdFileNames(IProductService productService)
        {
            // The fixed "ET200_SP" key is passed, and the result is copied into a list so callers
            // get an already evaluated sequence.
            return productService.GetGsdFilesForImport("ET200_SP").ToList();
        }

        /// <summary>
        /// Imports the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="project">The project.</param>
        /// <param name="importPropertyDataList">The import property data list.</param>
        /// <param name="currentCulture">The current culture.</param>
        /// <param name="unknownGsdFiles">The unknown GSD files.</param>
        /// <returns></returns>
        public static Device ImportDevice(HwConfigImportDevice device, ISolutionGraph solutionGraph, IProductService productService,
            Project project, IKeyValueContainer<string, object> importPropertyDataList, CultureInfo currentCulture,
            out List<string> unknownGsdFiles)
        {
            var newDevice = new Device("", DeviceTypes.Controller.S300);
            // The out list starts empty and this method adds nothing to it.
            unknownGsdFiles = new List<string>();
            newDevice.Name = device.DeviceName.Trim();
            // Slot names that carry network connections are collected once and checked against
            // each placed module's slot.
            var networkSlots = HwConfigImportHelper.GetNetworkSlots(device);

            ProjectHelper.AddDevice(solutionGraph, project, newDevice);

            // The first rack is always the central one; extension racks are added only when a rack
            // marker entry is read.
            var currentRack = CreateRack(newDevice, solutionGraph, productService, true);

            // Slot number of the last module that was fully processed, with -1 meaning none yet;
            // paths that continue early leave it unchanged.
            int actualSlotPosition = -1;
            foreach (var module in device.Modules)
            {
                var slotPositionString = module.Properties.GetKeyValue("SLOT") as string ?? "0";
                // A missing SLOT counts as "0". Commas and spaces are stripped before parsing, so
                // "1, 2" becomes 12; text that is still not an integer makes int.Parse throw and
                // ends the import.
                var slotPositionInt = int.Parse(slotPositionString.Replace(",", "").Replace(" ", ""));
                var mlfbString = module.Properties.GetKeyValue("MLFB") as string;
                // Entries without an MLFB are skipped without logging.
                if (mlfbString == null) continue;
                var mlfb = HwConfigImportHelper.GetMlfbToRead(new DeviceType(newDevice.DeviceTypeId, productService.GetDeviceFamily(newDevice.DeviceTypeId)), mlfbString, productService);
                if (mlfb == null)
                {
                    ServiceLocator.Current.GetInstance<ILogger>().Info($"MLFB == null!" + mlfbString + @", Controller-300", "HwConfigS7300ImportHelper");
                    continue;
                }
                // Commas are removed from the resolved MLFB and spaces from the literal before an
                // exact string comparison. A match is a rack marker: it is never plugged as a
                // module, and it is tested before the catalog check.
                if (mlfb.Replace(",","") == "6ES7 390-1???0-0AA0".Replace(" ", ""))
                {
                    // A marker whose RACK is not "0", including one with no RACK value at all,
                    // starts a new extension rack that receives the following modules; RACK "0"
                    // keeps the current rack.
                    if (module.Properties.GetKeyValue("RACK") as string != "0")
                    {
                       currentRack = CreateRack(newDevice, solutionGraph, productService);
                    }
                    continue;
                }
                if (!HwConfigImportHelper.MlfbIsInSelectionTool(mlfb, productService))
                {
                    ServiceLocator.Current.GetInstance<ILogger>().Info($"MLFB == " + mlfb + @"not in Selection Tool, Controller-300", "HwConfigS7300ImportHelper");
                    continue;
                }
                // A module whose slot number equals the last placed one is skipped. For slots 4,
                // 4, 5 the first module in slot 4 is placed, the second is skipped, and slot 5 is
                // placed.
                if (actualSlotPosition == slotPositionInt) continue;

                var articleGroups = productService.GetArticleGroupNames(mlfb.Replace(",", "")).ToList();

                // No slot in the current rack with that name means the module is dropped without
                // logging.
                var currentSlot = RackHelper.GetSlot(solutionGraph, currentRack, sl => sl.Name == slotPositionString.Replace(",", "").Replace(" ", ""));
                if (null == currentSlot) continue;
                var currentModule = solutionGraph.CreateModule(currentSlot, mlfb.Replace(",", ""));
                SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(currentModule, solutionGraph, productService);
                // Connection technology comes from the import-wide properties, not the module, so
                // every module of the device uses one setting; commas are removed and whitespace
                // trimmed before it is mapped.
                var connectionTechnolgy = importPropertyDataList.Properties.GetKeyValue("ConnectionTechnology") as string;
                if (connectionTechnolgy != null)
                {
                    connectionTechnolgy = connectionTechnolgy.Replace(",", "").Trim();
                }
                if (networkSlots.Contains(currentSlot.Name))
                {
                    HwConfigImportHelper.ConnectNetwork(device, currentModule, solutionGraph);
                }
                if (articleGroups.Contains(ArticleGroup.CPU))
                {
                    // Every CPU gets this fixed accessory; only compact CPUs also get a front
                    // connector.
                    solutionGraph.CreateAccessory(currentModule, "6ES7953-8LF31-0AA0");
                    if (articleGroups.Contains(ArticleGroup.CpuCompact))
                    {
                        SetFrontConnector(productService, currentModule, solutionGraph, newDevice, currentSlot, connectionTechnolgy, currentCulture);
                    }

                    // The device Failsafe property is written for each CPU, so with several CPUs
                    // the last one processed decides the value.
                    if (articleGroups.Contains(ArticleGroup.Failsafe))
                    {
                        newDevice.SetProperty("Failsafe", DeviceProperties.Values.Failsafe.StandardAndFailsafe, true);
                    }
                    else
                    {
                        newDevice.SetProperty("Failsafe", DeviceProperties.Values.Failsafe.Standard, true);
                    }
                }
                else if (Mlfbs.S7300.Bit64Modules.Contains(mlfb))
                {
                    // Modules in Mlfbs.S7300.Bit64Modules get a front connector and, when the
                    // import properties ask for it, a connection cable.
                    SetFrontConnector(productService, currentModule, solutionGraph, newDevice, currentSlot, connectionTechnolgy, currentCulture);

                    bool hasConnectionCable = false;
                    if (importPropertyDataList.Properties.ContainsKey("ConnectionCable"))
                    {
                        // bool.TryParse accepts "true" or "false" in any letter case; any other
                        // value leaves hasConnectionCable false.
                        bool.TryParse(importPropertyDataList.Properties.GetKeyValue("ConnectionCable") as string, out hasConnectionCable);
                    }
                    if (hasConnectionCable)
                    {
                        // The cable comes from the "Cable" catalog item for this module and slot;
                        // a null or empty result attaches nothing.
                        string cableMlfb = HwConfigImportHelper.GetMlfbByCatalogItem(productService, currentModule, solutionGraph, "Cable", newDevice, currentSlot, currentCulture);
                        if (!string.IsNullOrEmpty(cableMlfb))
                        {
                            solutionGraph.CreateAccessory(currentModule, cableMlfb.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                }
                else if (articleGroups.Contains(ArticleGroup.ElectronicModule))
                {
                    SetFrontConnector(productService, currentModule, solutionGraph, newDevice, currentSlot, connectionTechnolgy, currentCulture);
                }
                // Reached only for placed modules, so the duplicate check compares against the
                // last module actually plugged.
                actualSlotPosition = slotPositionInt;
            }
            // Runs after every module is plugged because it inspects the modules plugged in the
            // device's racks.
            SetSiplusDeviceProperty(solutionGraph, productService, newDevice);
            return newDevice;
        }

        /// <summary>
        /// Resolves a front connector from the group for the connection technology and attaches it;
        /// a null or empty lookup result returns null and leaves the graph unchanged.
        /// </summary>
        private static Article SetFrontConnector(IProductService productService, Module currentModule, ISolutionGraph solutionGraph, Device currentDevice, Slot slot, string connectionTechnology, CultureInfo currentCulture)
        {
            var frontConnectorMlfb = HwConfigImportHelper.GetMlfbByCatalogItem(productService, currentModule, solutionGraph, GetConnectionTechnolgyFrontConnectorGroup(connectionTechnology), currentDevice, slot, currentCulture);
            if (string.IsNullOrEmpty(frontConnectorMlfb)) return null;
            return solutionGraph.CreateAccessory(currentModule, frontConnectorMlfb.ToString(CultureInfo.InvariantCulture));
        }

        private static void SetSiplusDeviceProperty(ISolutionGraph solutionGraph, IProductService productService, Device device)
        {
            // The key is only ever set to true here; a device without such modules keeps the value
            // it already had.
            if (device.GetPluggedModulesInRacksByArticleGroup(ArticleGroup.Siplus, solutionGraph, productService).Any())
            {
                device.Properties.SetKeyValue(DeviceProperties.Keys.SiplusCatalog, bool.TrueString);
            }
        }
    }
}
