/*
 * Rebuilds an S7-400 controller in the solution graph from one imported hardware configuration
 * device. ImportDevice adds the device to the project and walks the imported modules in order,
 * carrying a current rack and the last placed slot number across iterations. Entries whose article
 * groups include "Rack" create a rack through CreateRack, central when their RACK value is "0",
 * and later modules are plugged into that rack by matching slot names. Highly available CPUs get a
 * synch module and its cable, interface modules a cable, and signal modules a front connector
 * chosen by connection technology. After the loop the device is marked highly available if any
 * plugged module is in that group.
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
    public static class HwConfigS7400ImportHelper
    {
        /// <summary>
        /// Creates the rack.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="mlfb">The MLFB.</param>
        /// <param name="isCentralRack">if set to <c>true</c> [is central rack].</param>
        /// <returns></returns>
        public static Rack CreateRack(Device device, ISolutionGraph solutionGraph, IProductService productService, string mlfb, bool isCentralRack = false)
        {
            // A null or empty MLFB falls back to 6ES7400-1TA01-0AA0, so CreateRack always has a
            // rack article to create.
            if (string.IsNullOrEmpty(mlfb))
            {
                mlfb = "6ES7400-1TA01-0AA0";
            }
            var rack = solutionGraph.CreateRack(device, mlfb);
            // The rack type feeds the slot type query below, so central and extension racks can
            // get different slots.
            rack.RackType = isCentralRack ? GraphProperties.Rack.RackType.Central : GraphProperties.Rack.RackType.Extension;

            // Slots are added in the order the product service returns them, and ImportDevice
            // finds them by Name.
            foreach (var slotType in productService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rack.RackType).ToList())
            {
                var slot = SolutionFactory.CreateSlot(slotType);
                solutionGraph.AddSlot(rack, slot);
            }
            return rack;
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
            var newDevice = new Device("", DeviceTypes.Controller.S400);
            // The out list starts empty and this method adds nothing to it.
            unknownGsdFiles = new List<string>();
            newDevice.Name = device.DeviceName.Trim();
            var networkSlots = HwConfigImportHelper.GetNetworkSlots(device);

            ProjectHelper.AddDevice(solutionGraph, project, newDevice);

            // This starting rack is constructed directly rather than through
            // solutionGraph.CreateRack and gets no slots here; modules read before the first rack
            // entry are looked up against it.
            var currentRack = new Rack("6ES5710-8MA11");

            // Slot number of the last fully processed module, with -1 meaning none yet; every
            // early continue, including those after the accessory lookups, leaves it unchanged.
            int actualSlotPosition = -1;
            foreach (var module in device.Modules)
            {
                var slotPositionString = module.Properties.GetKeyValue("SLOT") as string ?? "0";
                // A missing SLOT counts as "0"; commas and spaces are stripped, so "1, 2" parses
                // to 12, and non-numeric text makes int.Parse throw.
                var slotPositionInt = int.Parse(slotPositionString.Replace(",", "").Replace(" ",""));
                var mlfbString = module.Properties.GetKeyValue("MLFB") as string;
                if (mlfbString == null) continue;
                var mlfb = HwConfigImportHelper.GetMlfbToRead(new DeviceType(newDevice.DeviceTypeId, productService.GetDeviceFamily(newDevice.DeviceTypeId)), mlfbString, productService);
                if (mlfb == null)
                {
                    ServiceLocator.Current.GetInstance<ILogger>().Info($"MLFB == null!" + mlfbString + @", Controller-400", "HwConfigS7400ImportHelper");
                    continue;
                }
                // Rack entries are only recognized by article group further down, so they must
                // pass this catalog check and the duplicate-slot check first.
                if (!HwConfigImportHelper.MlfbIsInSelectionTool(mlfb, productService))
                {
                    ServiceLocator.Current.GetInstance<ILogger>().Info($"MLFB == " + mlfb + @"not in Selection Tool, Controller-400", "HwConfigS7400ImportHelper");
                    continue;
                }
                // A module in the same slot as the last placed one is skipped: for slots 3, 3, 4
                // only the first module in slot 3 and the module in slot 4 are used.
                if (actualSlotPosition == slotPositionInt) continue;

                var articleGroups = productService.GetArticleGroupNames(mlfb.Replace(",", "")).ToList();
                // A rack entry creates a rack only when it has a RACK property; its own MLFB
                // becomes the rack article, and RACK "0" marks it central. Without RACK the entry
                // is skipped and the current rack stays.
                if (articleGroups.Contains("Rack"))
                {
                    if (module.Properties.ContainsKey("RACK"))
                    {
                        currentRack = CreateRack(newDevice, solutionGraph, productService, mlfb, module.Properties.GetKeyValue("RACK") as string == "0");
                    }
                    continue;
                }
                // The slot is matched by name against the cleaned SLOT text; no match drops the
                // module without logging.
                var currentSlot = RackHelper.GetSlot(solutionGraph, currentRack, sl => sl.Name == slotPositionString.Replace(",", "").Replace(" ", ""));
                if (null == currentSlot) continue;
                var currentModule = solutionGraph.CreateModule(currentSlot, mlfb.Replace(",", ""));
                SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(currentModule, solutionGraph, productService);
                if (networkSlots.Contains(currentSlot.Name))
                {
                    HwConfigImportHelper.ConnectNetwork(device, currentModule, solutionGraph);
                }
                // A CPU that is also highly available needs a synch module first and then a synch
                // module cable, both resolved from the catalog for this module and slot.
                if (articleGroups.Contains(ArticleGroup.CPU) && articleGroups.Contains(ArticleGroup.HighlyAvailable))
                {
                    string synchModuleMlfb = HwConfigImportHelper.GetMlfbByCatalogItem(productService, currentModule, solutionGraph, "SynchModule", newDevice, currentSlot, currentCulture);
                    // Without a synch module the cable lookup is skipped too, and the slot number
                    // is not recorded.
                    if (synchModuleMlfb == null)
                    {
                        continue;
                    }
                    solutionGraph.CreateAccessory(currentModule, synchModuleMlfb.ToString(CultureInfo.InvariantCulture));
                    string synchCableModuleMlfb = HwConfigImportHelper.GetMlfbByCatalogItem(productService, currentModule, solutionGraph, "CableSynchModule", newDevice, currentSlot, currentCulture);
                    if (synchCableModuleMlfb == null)
                    {
                        continue;
                    }
                    solutionGraph.CreateAccessory(currentModule, synchCableModuleMlfb.ToString(CultureInfo.InvariantCulture));
                }
                else if (articleGroups.Contains(ArticleGroup.Interfacemodule))
                {
                    // Interface modules get the "Cable" catalog item for this module and slot.
                    string itemCableMlfb = HwConfigImportHelper.GetMlfbByCatalogItem(productService, currentModule, solutionGraph, "Cable", newDevice, currentSlot, currentCulture);
                    // If no cable is found in the catalog, no accessory is added.
                    if (itemCableMlfb == null)
                    {
                        continue;
                    }
                    solutionGraph.CreateAccessory(currentModule, itemCableMlfb.ToString(CultureInfo.InvariantCulture));
                }
                else if (articleGroups.Intersect(ArticleGroup.SignalModules).Any())
                {
                    // A module counts as a signal module when any of its groups is in
                    // ArticleGroup.SignalModules. The connection technology comes from the
                    // import-wide properties; when it is missing or empty, no front connector is
                    // attached and the slot is not recorded.
                    string connectionTechnolgy = importPropertyDataList.Properties.GetKeyValue("ConnectionTechnology") as string;
                    if (string.IsNullOrEmpty(connectionTechnolgy))
                    {
                        continue;
                    }
                    // Commas are removed and whitespace trimmed so that "ScrewContacts" or
                    // "SpringContacts" can match the mapping exactly; any other text maps to crimp
                    // contacts.
                    connectionTechnolgy = connectionTechnolgy.Replace(",","").Trim();
                    SetFrontConnector(productService, currentModule, solutionGraph, newDevice, currentSlot, connectionTechnolgy, currentCulture);
                }
                // Reached only when all steps for the module finished, so the duplicate check
                // compares against completed modules.
                actualSlotPosition = slotPositionInt;
            }

            // Checked once after every module is plugged, so a single highly available module
            // anywhere in the racks sets the flag; otherwise the key is not written.
            if (newDevice.GetPluggedModulesInRacksByArticleGroup(ArticleGroup.HighlyAvailable, solutionGraph, productService).Any())
            {
                newDevice.Properties.SetKeyValue("HighlyAvailable.Cpu.S7_400H", bool.TrueString);
            }
            return newDevice;
        }

        /// <summary>
        /// Looks up the front connector that matches the connection technology and attaches it to
        /// the module as an accessory. It returns the created accessory, or null when none is found.
        /// </summary>
        private static Article SetFrontConnector(IProductService productService, Module currentModule, ISolutionGraph solutionGraph, Device currentDevice, Slot slot, string connectionTechnology, CultureInfo currentCulture)
        {
            // The group comes from GetConnectionTechnolgyFrontConnectorGroup, so an unrecognized
            // technology still leads to a crimp contact lookup.
            var frontConnectorMlfb = HwConfigImportHelper.GetMlfbByCatalogItem(productService, currentModule, solutionGraph, GetConnectionTechnolgyFrontConnectorGroup(connectionTechnology), currentDevice, slot, currentCulture);
            if (frontConnectorMlfb == null)
            {
                return null;
            }
            return solutionGraph.CreateAccessory(currentModule, frontConnectorMlfb.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// "ScrewContacts" and "SpringContacts" map to their own groups; any other value, including
        /// null, maps to crimp contacts, whereas the S7-300 helper falls back to spring contacts.
        /// </summary>
        private static string GetConnectionTechnolgyFrontConnectorGroup(string connectionTechnology)
        {
            switch (connectionTechnology)
            {
                case "ScrewContacts":
                    return ArticleGroup.FrontConnectorScrewContacts;
                case "SpringContacts":
                    return ArticleGroup.FrontConnectorSpringContacts;
                default:
                    return ArticleGroup.FrontConnectorCrimpContacts;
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
    }
}
