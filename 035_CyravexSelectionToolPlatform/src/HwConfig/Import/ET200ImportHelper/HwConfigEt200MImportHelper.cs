/*
 * Builds an ET200M device in the solution graph from an imported hardware-configuration device.
 * ImportDevice adds the device to the project and creates a central rack through CreateRack. It
 * resolves each module's MLFB via HwConfigImportHelper.GetMlfbToRead and, if the product service
 * knows the article, either adds it as a device accessory or plugs it into a slot. Depending on
 * its article groups, a plugged module gets a network connection, a fixed accessory, a front
 * connector or a cable. A Profinet interface module renames the rack's slots before it is placed.
 * SetDeviceProperties runs last and marks the device from the modules now plugged in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using static Cyravex.Business.SelectionTool.Model.Mlfbs;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.M;
using Cyravex.Collections.Generic;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using HelperM = Cyravex.Business.SelectionTool.Specific.IoSystems.M.Helper;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import.ET200ImportHelper
{
    /// <summary>
    /// Helper for importing ET200M
    /// </summary>
    public static class HwConfigEt200MImportHelper
    {
        /// <summary>
        /// Slot names used for an interface module: "2" for Profibus and "0" for Profinet, the
        /// latter valid only after RenameSlotsForProfinet has run.
        /// </summary>
        private const string ProfibusImSlotName = "2";
        private const string ProfinetImSlotName = "0";

        /// <summary>
        /// Creates a rack of the first S7300 rack type listed in HwConfigConstants on the device,
        /// typed as central or extension, with the RackLength property set to "Auto".
        /// </summary>
        public static Rack CreateRack(Device device, ISolutionGraph solutionGraph, IProductService productService, 
            bool isCentralRack = false)
        {
            Rack rack =
                solutionGraph.CreateRack(device, HwConfigConstants.S7300Racks.FirstOrDefault());
                                              
            rack.RackType = isCentralRack ? "Central" : "Extension";
            rack.Properties.Add("RackLength", "Auto");

            // create slots with names
            IEnumerable<string> slotNames = HelperM.CreateSlotNames(false, false, 12);

            // The slot names produced by HelperM.CreateSlotNames are what ImportDevice later
            // matches against SLOT values and the interface module constants.
            solutionGraph.CreateSlots(rack, slotNames);
            return rack;
        }

        /// <summary>
        /// Only the exact value "ScrewContacts" selects the screw group; any other value, including
        /// an empty one, selects spring contacts.
        /// </summary>
        private static string GetConnectionTechnolgyFrontConnectorGroup(string connectionTechnology)
        {
            return connectionTechnology == "ScrewContacts" ?
                                    "FrontConnectorScrewContacts" : "FrontConnectorSpringContacts";
        }

        /// <summary>
        /// Returns the GSD file names the product service lists for the device type id "ET200_SP",
        /// materialized as a list.
        /// </summary>
        public static IEnumerable<string> GsdFileNames(IProductService productService)
        {
            return productService.GetGsdFilesForImport("ET200_SP").ToList();
        }

        /// <summary>
        /// Returns the created device; unknownGsdFiles is always handed back as a new empty list by
        /// this method.
        /// </summary>
        public static Device ImportDevice(HwConfigImportDevice device, ISolutionGraph solutionGraph,
            IProductService productService, Project project, IKeyValueContainer<string, object> importPropertyDataList, CultureInfo currentCulture, 
            out List<string> unknownGsdFiles)
        {
            var accessoryList = new List<string> { "Accessory" };
            Device currentDevice = new Device("", "ET200_M");
            // Counts the accessories added at device level during the loop.
            var slotOffset = 0;
            unknownGsdFiles = new List<string>();

            currentDevice.Name = device.DeviceName.Trim();
            // Read Slots with Network Modules
            List<string> networkSlots = HwConfigImportHelper.GetNetworkSlots(device);
            ProjectHelper.AddDevice(solutionGraph, project, currentDevice);

            Rack rack = CreateRack(currentDevice, solutionGraph, productService, isCentralRack: true);

            // Slot of the last module placed; an entry with the same SLOT is skipped, which drops
            // consecutive entries for one slot.
            var currentSlotPosition = -1;


            foreach (HwConfigImportModule module in device.Modules)
            {
                var slotPositionString = module.Properties.GetKeyValue("SLOT") as string ?? "0";
                // Commas and spaces are removed before parsing, so "1 2" becomes 12. A missing
                // SLOT counts as 0, and a non-numeric value throws out of ImportDevice because
                // this loop has no catch.
                var slotPosition = int.Parse(slotPositionString.Replace(",", "").Replace(" ", ""));

                // Entries whose MLFB property is missing or not a string are skipped.
                if (!(module.Properties.GetKeyValue("MLFB") is string mlfb)) continue;

                // The lookup is given the device type id together with its family from the product
                // service.
                var mlfbToRead = HwConfigImportHelper.GetMlfbToRead(new DeviceType(currentDevice.DeviceTypeId,
                    productService.GetDeviceFamily(currentDevice.DeviceTypeId)), mlfb, productService);

                if (mlfbToRead == null)
                {
                    ServiceLocator.Current.GetInstance<ILogger>().Info("MLFB == null!" + mlfb + ", ET200M",
                        "HwConfigS7300ImportHelper");
                }
                else
                {
                    if (!HwConfigImportHelper.MlfbIsInSelectionTool(mlfbToRead, productService))
                    {
                        ServiceLocator.Current.GetInstance<ILogger>().Info("MLFB == " + mlfbToRead + "not in Selection Tool, ET200M",
                            "HwConfigEt200MImportHelper");
                    }
                    else
                    {
                        if (currentSlotPosition != slotPosition)
                        {
                            // Commas are stripped from the MLFB for every product-service query
                            // and for module creation.
                            var articleGroups = productService.GetArticleGroupNames(mlfbToRead.Replace(",", "")).ToList();

                            if (articleGroups.Contains("Interfacemodule"))
                            {
                                // A Profinet interface module changes the slot naming of the rack,
                                // and every other interface module is placed in slot "2".
                                if (productService.GetArticlePropertyValue(mlfbToRead.Replace(",", ""), "NetworkInterfaceType")
                                        .AsString((CultureInfo)null) == "Profinet")
                                {
                                    // The second slot's name shows whether the rack has already
                                    // been renamed, so renaming happens at most once per rack.
                                    if (solutionGraph.GetSlots(rack).ToList()[1].Name !=
                                        HwConfigEt200MImportHelper.ProfinetImSlotName)
                                    {
                                        RenameSlotsForProfinet(solutionGraph.GetSlots(rack).ToList());
                                    }

                                    // Only the name used for the slot lookup changes; slotPosition
                                    // keeps the imported number for the duplicate check.
                                    slotPositionString = HwConfigEt200MImportHelper.ProfinetImSlotName;
                                }
                                else
                                {
                                    slotPositionString = HwConfigEt200MImportHelper.ProfibusImSlotName;
                                }

                            }

                            // Any article in the Accessory group is attached to the device rather
                            // than plugged into a slot.
                            if (articleGroups.Any(accessoryList.Contains))
                            {
                                solutionGraph.CreateAccessory(currentDevice, mlfbToRead);
                                slotOffset = slotOffset + 1;
                            }
                            else
                            {
                                // A SLOT value with no slot of that name in the rack drops the
                                // module without updating currentSlotPosition.
                                Slot slot = RackHelper.GetSlot(solutionGraph, rack,
                                    sl => sl.Name == slotPositionString.Replace(",", "").Replace(" ", ""));
                                if (null == slot)
                                {
                                    //Plausibility check
                                    continue;
                                }

                                var createModule = solutionGraph.CreateModule(slot, mlfbToRead.Replace(",", ""));
                                SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(createModule, solutionGraph,
                                    productService);

                                // The connection technology comes from the import settings, with
                                // commas removed and whitespace trimmed, and selects the front
                                // connector group.
                                var connectionTechnology = importPropertyDataList.Properties.GetKeyValue(
                                        "ConnectionTechnology").ToString()
                                    .Replace(",", "")
                                    .Trim();

                                // Modules in a slot listed as a network slot, or in the
                                // Interfacemodule group, are connected to the imported network.
                                if (networkSlots.Contains(slot.Name) || articleGroups.Contains("Interfacemodule"))
                                {
                                    HwConfigImportHelper.ConnectNetwork(device, createModule, solutionGraph);
                                }

                                if (articleGroups.Contains("Interfacemodule") && productService.GetArticlePropertyValue(mlfbToRead
                                                .Replace(",", ""), "NetworkInterfaceType")
                                        .AsString((CultureInfo)null) == "Profinet")
                                {
                                    // A Profinet interface module gets this fixed article number
                                    // as an accessory instead of a front connector.
                                    solutionGraph.CreateAccessory(createModule, "6ES7953-8LF31-0AA0");
                                }
                                else if (Mlfbs.S7300.Bit64Modules.Contains(mlfbToRead))
                                {
                                    // Modules in Mlfbs.S7300.Bit64Modules get a front connector
                                    // and, if the import settings enable it, a cable.
                                    SetFrontConnector(productService, createModule, solutionGraph, currentDevice, slot,
                                        connectionTechnology,
                                        currentCulture);

                                    var cableIsOnline = false;
                                    if (importPropertyDataList.Properties.ContainsKey("ConnectionCable"))
                                    {
                                        // A missing or unparsable ConnectionCable value leaves
                                        // cableIsOnline false, so no cable is added.
                                        bool.TryParse(
                                            importPropertyDataList.Properties.GetKeyValue("ConnectionCable") as string,
                                            out cableIsOnline);
                                    }

                                    if (cableIsOnline)
                                    {
                                        // The cable article is picked from the "Cable" catalog
                                        // group for this module and slot.
                                        var cable = HwConfigImportHelper.GetMlfbByCatalogItem(productService,
                                            createModule, solutionGraph, "Cable", currentDevice, slot,
                                            currentCulture);

                                        solutionGraph.CreateAccessory(createModule,
                                            cable.ToString(CultureInfo.InvariantCulture));
                                    }
                                }
                                else if (articleGroups.Contains("ElectronicModule"))
                                {
                                    // Other electronic modules only get a front connector; modules
                                    // in none of these groups get no accessory.
                                    SetFrontConnector(productService, createModule, solutionGraph, currentDevice, slot,
                                        connectionTechnology, currentCulture);
                                }

                                // Updated only after a module was plugged, so accessories and
                                // dropped entries do not affect the duplicate check.
                                currentSlotPosition = slotPosition;
                            }
                        }
                    }
                }
            }

            // Runs after all modules are placed, because it reads the modules plugged into the
            // device's racks.
            SetDeviceProperties(currentDevice, solutionGraph, productService);

            return currentDevice;
        }

        /// <summary>
        /// Renames every slot with a position above 0 and a non-empty name to consecutive numbers
        /// from "0". Example: slots at positions 1, 2 and 3 become "0", "1" and "2", and the slot
        /// at position 0 keeps its name.
        /// </summary>
        private static void RenameSlotsForProfinet(IEnumerable<Slot> slots)
        {
            int count = 0;
            foreach (Slot slot in slots.Where(s => s.SlotPositionInRack > 0))
            {
                if (!string.IsNullOrEmpty(slot.Name))
                {
                    slot.Name = $"{Convert.ToInt32(count)}";
                    count++;
                }
            }
        }

        /// <summary>
        /// Sets Failsafe to "StandardAndFailsafe" if any plugged module is in the Failsafe group,
        /// and SiplusCatalog to "True" if any is in the Siplus group. Otherwise neither property is
        /// changed.
        /// </summary>
        private static void SetDeviceProperties(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
        {
            var failsafeModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(currentDevice,
                "Failsafe", solutionGraph, productService);

            if (failsafeModules.Any())
            {
                currentDevice.Properties.SetKeyValue("Failsafe", "StandardAndFailsafe");
            }

            var siplusModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(currentDevice,
                "Siplus", solutionGraph, productService);

            if (siplusModules.Any())
            {
                currentDevice.Properties.SetKeyValue("SiplusCatalog", bool.TrueString);
            }
        }

        /// <summary>
        /// Looks up a front connector for the module from the catalog group chosen by the
        /// connection technology and adds it as an accessory of the module.
        /// </summary>
        private static Article SetFrontConnector(IProductService productService, Module currentModule, ISolutionGraph solutionGraph,
            Device currentDevice, Slot slot, string connectionTechnology, CultureInfo currentCulture)
        {
            string frontConnector = HwConfigImportHelper.GetMlfbByCatalogItem(productService, currentModule, solutionGraph,
                 GetConnectionTechnolgyFrontConnectorGroup(connectionTechnology), currentDevice, slot, currentCulture);



            // If the catalog lookup returns null or empty, nothing is added and null is returned.
            return string.IsNullOrEmpty(frontConnector)
                ? null
                : solutionGraph.CreateAccessory(currentModule, frontConnector.ToString(CultureInfo.InvariantCulture));
        }
    }
}
