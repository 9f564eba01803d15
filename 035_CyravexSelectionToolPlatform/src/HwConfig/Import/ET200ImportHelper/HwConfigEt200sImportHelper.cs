/*
 * Builds an ET200_S device on a 64-slot rack by mapping each imported module's MLFB to a catalog
 * article and placing the article by its SLOT value. When a CPU article appears, the slots are
 * renamed: the first slot becomes "2", and named slots after it are numbered from "4". A CPU
 * imported at SLOT 0 is sent to that first slot. GetTerminalModule may choose a terminal accessory
 * for each placed module. It asks an accessory type reader for the module, filtered by graph,
 * device and slot, and picks a candidate list by connection technology. For motor starters, the
 * choice depends on what the preceding slot already carries. After all modules are placed, a
 * failsafe module in the racks switches the device to failsafe properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Collections.Generic;
using Cyravex.Logging;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.IoSystems.S;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import.ET200ImportHelper
{
    /// <summary>
    /// "HWConfigEt200SImportHelper.cs"
    /// </summary>
    public static class HwConfigEt200SImportHelper
    {
        /// <summary>
        /// Compared with the second slot's name; any other name triggers RenameSlotsForCpu.
        /// </summary>
        private const string IMSlotNameCpu = "02";
        /// <summary>
        /// Name that RenameSlotsForCpu gives the first slot; a CPU imported at slot "0" is
        /// redirected to it.
        /// </summary>
        private const string ImSlotNameCpu = "2";
        /// <summary>
        /// Fallback when an entry has no SLOT, so the entry lands on slot "0", or on "2" for a CPU.
        /// </summary>
        private const string ImSlotName = "0";

        /// <summary>
        /// Creates the rack et200 s.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>The created rack.</returns>
        public static Rack CreateRackEt200S(Device device, ISolutionGraph solutionGraph)
        {
            var newRack = solutionGraph.CreateRack(device, "6ES5710-8MA11");
            newRack.ProposedOrderQuantity = 0;
            // Rack length is left for automatic sizing.
            newRack.Properties.Add("RackLength", "Auto");

            // The rack gets 64 slots up front, so SLOT values are matched against existing slot
            // names and never create new slots.
            var slotIdList = Helper.CreateSlotNames(64);
            solutionGraph.CreateSlots(newRack, slotIdList);
            
            return newRack;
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
        /// <param name="unknownGsdFiles">The unknown gsd files.</param>
        /// <returns>The created device.</returns>
        public static Device ImportDevice(HwConfigImportDevice device, ISolutionGraph solutionGraph, IProductService productService, Project project, IKeyValueContainer<string, object> importPropertyDataList, CultureInfo currentCulture, out List<string> unknownGsdFiles)
        {
            unknownGsdFiles = new List<string>();
            List<string> accessoryGroupNames = new List<string> { "Accessory" };

            // Unlike the other ET200 imports, the trimmed name is passed to the constructor here.
            var newDevice = new Device(device.DeviceName.Trim(), "ET200_S");
            List<string> networkslots = HwConfigImportHelper.GetNetworkSlots(device);

            ProjectHelper.AddDevice(solutionGraph, project, newDevice);
            Rack newRack = CreateRackEt200S(newDevice, solutionGraph);

            string lastSlotWithModule = "-1";
            int accessoryOffset = 0;

            // Read once for all modules; "as string" yields null for a missing or non-string
            // value, which GetMlfbByCatalogItem treats like any other unknown technology.
            string connectionTechnology = importPropertyDataList.Properties.GetKeyValue("ConnectionTechnology") as string;
            if (device.Properties.ContainsKey("Option_Handling"))
            {
                // Only the exact string "1" turns on ConfigurationControl; any other value leaves
                // the property unset.
                if (device.Properties.GetKeyValue("Option_Handling") as string == "1")
                {
                    newDevice.Properties.Add(new KeyValuePair<string, object>("ConfigurationControl", bool.TrueString));
                }
            }

            foreach (HwConfigImportModule importModule in device.Modules)
            {
                var slotPosition = importModule.Properties.GetKeyValue("SLOT") as string;
                // SLOT is parsed and formatted back without leading zeros, e.g. "05" becomes "5";
                // a missing SLOT gives "0", and a non-numeric one throws FormatException.
                string slot = string.Format("{0:d}", (int.Parse(slotPosition ?? ImSlotName)));
                if (slot == "01")
                {
                    continue;
                }

                var importModuleMlfb = importModule.Properties.GetKeyValue("MLFB") as string;
                if (importModuleMlfb == null)
                {
                    continue;
                }

                // Commas are removed before the catalog MLFB is looked up.
                importModuleMlfb = importModuleMlfb.Replace(",", "");
                string mlfbToRead = HwConfigImportHelper.GetMlfbToRead(new DeviceType(newDevice.DeviceTypeId, productService.GetDeviceFamily(newDevice.DeviceTypeId)), importModuleMlfb, productService);

                if (mlfbToRead == null)
                {
                    ServiceLocator.Current.GetInstance<ILogger>().Info("MLFB == null! HwConfigMlfb=" + importModuleMlfb + ", ET200S", "HwConfigEt200SImportHelper");
                    continue;
                }

                if (!HwConfigImportHelper.MlfbIsInSelectionTool(mlfbToRead, productService))
                {
                    ServiceLocator.Current.GetInstance<ILogger>().Info("MLFB == " + mlfbToRead + "not in Selection Tool, ET200S", "HwConfigEt200SImportHelper");
                    continue;
                }

                // The previous entry already used this slot, so this entry is skipped.
                // lastSlotWithModule is updated after accessories too, unlike in the MP import.
                if (lastSlotWithModule == slot)
                {
                    continue;
                }

                var articleGroupNames = productService.GetArticleGroupNames(mlfbToRead).ToList();
                if (articleGroupNames == null)
                {
                    continue;
                }

                // If Cpu use ImSlot "2"
                if (articleGroupNames.Contains("Cpu"))
                {
                    // RenameSlotsForCpu never produces the name "02", so the renaming runs again
                    // for each CPU article and yields the same names each time.
                    if (solutionGraph.GetSlots(newRack).ToList()[1].Name != IMSlotNameCpu)
                    {
                        RenameSlotsForCpu(solutionGraph.GetSlots(newRack).ToList());
                    }

                    // A CPU at SLOT 0 is placed in the first slot, which now carries the name "2".
                    if (slot == ImSlotName)
                    {
                        slot = ImSlotNameCpu;
                    }
                }

                // Accessory-group articles are attached to the device and take no slot.
                if (articleGroupNames.Any(accessoryGroupNames.Contains))
                {
                    solutionGraph.CreateAccessory(newDevice, mlfbToRead);
                    accessoryOffset += 1;
                }
                else
                {
                    // The slot is found by its current name, so after CPU renaming a SLOT value
                    // refers to the renamed slots.
                    Slot newSlot = solutionGraph.GetSlots(newRack).FirstOrDefault(slt => slt.Name == slot.Trim());

                    if (null != newSlot)
                    {
                        Module module = solutionGraph.CreateModule(newSlot, mlfbToRead);
                        module.SetNetworkInterfacesAndPortsToArticle(solutionGraph, productService);

                        // The terminal is chosen after the module is in the graph, because the
                        // reader filters by the current slot and device.
                        var terminalModuleMlfb = GetTerminalModule(articleGroupNames, connectionTechnology, productService, newDevice, solutionGraph,
                                                                   module, newSlot, currentCulture);
                        if (terminalModuleMlfb != null)
                        {
                            solutionGraph.CreateAccessory(module, terminalModuleMlfb);
                        }

                        // The module is connected when its slot is in networkslots or the article
                        // is an interface module.
                        if (networkslots.Contains(newSlot.Name) || articleGroupNames.Contains("Interfacemodule"))
                        {
                            HwConfigImportHelper.ConnectNetwork(device, module, solutionGraph);
                        }
                    }
                }

                lastSlotWithModule = slot;
            }

            // Runs once after all modules are placed, so it sees every failsafe module created
            // above.
            SetDeviceProperties(newDevice, solutionGraph, productService);

            return newDevice;
        }

        /// <summary>
        /// Sets the device properties.
        /// </summary>
        /// <param name="currentDevice">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="productService">The product service.</param>
        private static void SetDeviceProperties(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
        {
            // Step1: Set Failsafe
            if (currentDevice.GetPluggedModulesInRacksByArticleGroup("Failsafe", solutionGraph, productService).Any())
            {
                // Both properties are set together; nothing is reset when no failsafe module
                // exists.
                currentDevice.Properties.SetKeyValue("Failsafe", "StandardAndFailsafe");
                currentDevice.Properties.SetKeyValue("FailsafeType", "ProfiSafeAndSolutionLocal");
            }
        }

        /// <summary>
        /// Gets the terminal module.
        /// </summary>
        /// <param name="articleGroups">The article groups.</param>
        /// <param name="connectionTechnology">The connection technology.</param>
        /// <param name="productService">The product service.</param>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="currentModule">The current module.</param>
        /// <param name="currentSlot">The current slot.</param>
        /// <param name="currentCulture">The current culture.</param>
        /// <returns>The Mlfb of terminal module or null.</returns>
        private static string GetTerminalModule(IEnumerable<string> articleGroups, string connectionTechnology, IProductService productService, Device device, ISolutionGraph solutionGraph, Module currentModule, Slot currentSlot, CultureInfo currentCulture)
        {
            // Module = Interface Module and Cpu
            if (articleGroups.Contains("Interfacemodule") &&
                articleGroups.Contains("Cpu"))
            {
                // A CPU with an integrated interface module always uses the additional accessory
                // list, whatever the connection technology.
                return GetMlfbByCatalogItem(string.Empty, currentModule, solutionGraph, device, currentSlot);
            }

            // Module = Electronic Module, Interface Module or Power Module Electronic
            if (articleGroups.Intersect(new List<string>
                                            {"ElectronicModule", "InterfacemoduleCompact", "PowermoduleElectronic"}).Any())
            {
                // For these modules, the connection technology decides which candidate list is
                // used.
                return GetMlfbByCatalogItem(connectionTechnology, currentModule, solutionGraph, device, currentSlot);
            }

            // Module is Motor Starter
            if (articleGroups.Contains("MotorStarter"))
            {
                // search for infeed slot
                Slot infeedSlot = solutionGraph.GetPredecessorSlot(currentSlot, true);

                if (null == infeedSlot)
                {
                    // no infeedslot found -> motorstarter is infeeds
                    return GetMlfbByCatalogItemMotorstarter(true, currentModule, solutionGraph, device, currentSlot);
                }

                var infeedModule = solutionGraph.GetModule(infeedSlot);
                if (null == infeedModule)
                {
                    // no infeed-module found
                    return GetMlfbByCatalogItemMotorstarter(true, currentModule, solutionGraph, device, currentSlot);
                }

                // A non-infeed terminal is used only when the preceding module is a motor starter
                // and already has a terminal module.
                if (productService.IsMemberOfArticleGroup(infeedModule.Mlfb, "MotorStarter"))
                {
                    // Looks among the preceding motor starter's accessories for one in the
                    // Terminalmodule group.
                    var terminalModule = solutionGraph.GetAccessories(infeedModule).FirstOrDefault(acc =>
                                                                                                   productService.IsMemberOfArticleGroup
                                                                                                    (acc.Mlfb, "Terminalmodule"));

                    if (null == terminalModule)
                    {
                        // no terminal-module found for infeed
                        return GetMlfbByCatalogItemMotorstarter(true, currentModule, solutionGraph, device, currentSlot);
                    }

                    var terminalmoduleMlfb = GetMlfbByCatalogItemMotorstarter(false, currentModule, solutionGraph, device, currentSlot);
                    ValueWithUnit existingTerminalHeight = productService.GetArticlePropertyValue(terminalModule.Mlfb, "Height");
                    ValueWithUnit possibleTerminalHeight = productService.GetArticlePropertyValue(terminalmoduleMlfb, "Height");

                    // Example: if the existing terminal and the candidate non-infeed terminal have
                    // Height values that compare unequal, the infeed terminal is returned instead.
                    if (existingTerminalHeight != possibleTerminalHeight)
                    {
                        // height not equal -> return infeed
                        return GetMlfbByCatalogItemMotorstarter(true, currentModule, solutionGraph, device, currentSlot);
                    }
                    // Heights match, so the candidate non-infeed terminal is returned. It can be
                    // null if the reader had no non-infeed candidates.
                    return terminalmoduleMlfb;
                }

                // module before is no motorstarter -> return infeed
                return GetMlfbByCatalogItemMotorstarter(true, currentModule, solutionGraph, device, currentSlot);
            }

            // Module is without termincals
            return GetMlfbByCatalogItem(string.Empty, currentModule, solutionGraph, device, currentSlot);
        }

        /// <summary>
        /// Gets the MLFB by catalog item.
        /// </summary>
        /// <param name="connectionTechnology">The connection technology.</param>
        /// <param name="currentModule">The current module.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="device">The device.</param>
        /// <param name="currentSlot">The current slot.</param>
        /// <returns>The MLFB.</returns>
        private static string GetMlfbByCatalogItem(string connectionTechnology, Module currentModule, ISolutionGraph solutionGraph, Device device, Slot currentSlot)
        {
            // The reader is obtained for this module's MLFB; an invalid reader means no terminal,
            // and the caller then attaches nothing.
            IAccessoryTypeReader accessoryTypeReader = ServiceLocator.Current.GetInstance<IAccessoryTypeService>().GetAccessoryTypeReader(currentModule.Mlfb);
            if (!accessoryTypeReader.IsValid)
            {
                return null;
            }
            
            // The reader is filtered by graph, device and slot before any list is read; the first
            // entry of the chosen list is returned, or null if that list is empty.
            accessoryTypeReader.Filter(solutionGraph, device, currentSlot);
            
            string terminalMlfb;
            // "FastConnect" and "SpringContacts" each select their own list; any other value,
            // including empty and null, selects the additional accessory list.
            if (connectionTechnology == "FastConnect")
            {
                terminalMlfb = accessoryTypeReader.GetFastConnectors().FirstOrDefault();
            }
            else if (connectionTechnology == "SpringContacts")
            {
                terminalMlfb = accessoryTypeReader.GetSpringContacts().FirstOrDefault();
            }
            else // default -> copy old project behavior
            {
                terminalMlfb = accessoryTypeReader.GetAdditionalAccessory().FirstOrDefault();
            }

            return terminalMlfb;
        }

        /// <summary>
        /// Gets the MLFB by catalog item motorstarter.
        /// </summary>
        /// <param name="infeed">if set to <c>true</c> use infeed pool.</param>
        /// <param name="currentModule">The current module.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="device">The device.</param>
        /// <param name="currentSlot">The current slot.</param>
        /// <returns>The MLFB.</returns>
        private static string GetMlfbByCatalogItemMotorstarter(bool infeed, Module currentModule, ISolutionGraph solutionGraph, Device device, Slot currentSlot)
        {
            // Same reader and filtering as GetMlfbByCatalogItem, but the list is chosen by infeed
            // instead of by connection technology.
            IAccessoryTypeReader accessoryTypeReader = ServiceLocator.Current.GetInstance<IAccessoryTypeService>().GetAccessoryTypeReader(currentModule.Mlfb);
            if (!accessoryTypeReader.IsValid)
            {
                return null;
            }

            accessoryTypeReader.Filter(solutionGraph, device, currentSlot);

            string terminalMlfb;

            // false selects the non-infeed list, which is used only after a matching terminal was
            // found on the preceding slot; true selects the additional accessory list.
            if (!infeed)
            {
                terminalMlfb = accessoryTypeReader.GetNonInfeedAccessories().FirstOrDefault();
            }
            else
            {
                terminalMlfb = accessoryTypeReader.GetAdditionalAccessory().FirstOrDefault();
            }

            return terminalMlfb;
        }

        /// <summary>
        /// Renames the slots without Cpu.
        /// </summary>
        /// <param name="slots">The slots of the current devices rack.</param>
        private static void RenameSlotsWithoutCpu(IList<Slot> slots)
        {
            // Named slots are numbered "0", "1", "2"… in list order; slots with an empty or null
            // name keep it and do not use up a number.
            var slotName = 0;
            foreach (var slot in slots)
            {
                if (!string.IsNullOrEmpty(slot.Name))
                {
                    slot.Name = string.Format("{0}", Convert.ToInt32(slotName));
                    slotName += 1;
                }
            }
        }

        /// <summary>
        /// Renames the slots for Cpu.
        /// </summary>
        /// <param name="slots">The slots of the current devices rack.</param>
        private static void RenameSlotsForCpu(IList<Slot> slots)
        {
            // The first slot becomes "2". Each slot with SlotPositionInRack above 0 and a
            // non-empty name is numbered from 4 upward in list order, e.g. three such slots become
            // "4", "5" and "6", so no slot is named "3".
            slots[0].Name = ImSlotNameCpu;
            var slotName = 4;
            foreach (var slot in slots.Where(s => s.SlotPositionInRack > 0))
            {
                if (!string.IsNullOrEmpty(slot.Name))
                {
                    slot.Name = string.Format("{0}", Convert.ToInt32(slotName));
                    slotName += 1;
                }
            }
        }
    }
}
