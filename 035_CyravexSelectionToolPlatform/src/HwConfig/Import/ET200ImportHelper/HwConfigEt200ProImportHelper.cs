/*
 * Builds an ET 200pro station from an imported HW Config device. It adds an ET200_PRO device with
 * a rack of slots PS, 00 and 02 to 17, and optionally plugs a power supply into PS. It then walks
 * the imported modules in order and maps each MLFB to a catalog article. Accessory articles go on
 * the device. Other articles are plugged into the slot of the same name, get a terminal module or
 * plug from GetTerminalModule using the connection technology and plug set import properties, and
 * are connected to the network when needed. A CPU triggers a one-time slot renaming so that it
 * lands in slot 02, and failsafe device properties are set at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.ServiceLocation;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import.ET200ImportHelper
{
    public static class HwConfigEt200ProImportHelper
    {
        /// <summary>
        /// This is the name the second rack slot takes when a CPU is imported. ImportDevice
        /// compares against it to tell whether the renaming has already been done.
        /// </summary>
        private const string IMSlotNameCpu = "02";
        private const string PowerSupply = "PowerSupply";
        private const string ImConnectionTechnology = "ConnectionTechnology";
        private const string DirectConnection = "DirectConnection";
        private const string PushPull = "Push-Pull";
        private const string PushPullFO = "Push-Pull FO";
        private const string PmConnectionTechnology = "PmConnectionTechnology";
        private const string ForElectronicModule = "ForElectronicModule";
        private const string SingleAssigment = "SingleAssigment";
        private const string DoubleAssignment = "DoubleAssignment";
        private const string PlugSet = "PlugSet";
        private const string Prop60smm = "6.0";
        private const string Prop40smm = "4.0";
        private const string Prop25smm = "2.5";
        private const string ECOFAST = "ECOFAST";
        private const string M12 = "M12";

        /// <summary>
        /// Slots are created in the order PS, 00, then 02 to 17 (16 loop passes starting at 2).
        /// There is no slot 01, and ImportDevice skips modules reported in slot 01. ImportDevice
        /// treats the second slot returned here as the one to rename for a CPU.
        /// </summary>
        public static Rack CreateRackEt200Pro(Device device, ISolutionGraph solutionGraph)
        {
            var rack = solutionGraph.CreateRack(device, "6ES7194-4GA00-0AA0");
            rack.ProposedOrderQuantity = 0;
            rack.Properties.Add("RackLength", "Auto");

            var slotList = new List<string> { "PS", string.Format("{0:d2}", 0) };
            var slot = 2;
            for (var i = 2; i < 18; i++)
            {
                slotList.Add(string.Format("{0:d2}", slot++));
            }

            solutionGraph.CreateSlots(rack, slotList);
            return rack;
        }

        public static Device ImportDevice(HwConfigImportDevice device, ISolutionGraph solutionGraph, IProductService productService, Project project, 
            IKeyValueContainer<string, object> importPropertyDataList, CultureInfo currentCulture, out List<string> unknownGsdFiles)
        {
            unknownGsdFiles = new List<string>();

            var accessoryGroups = new List<string> { "Accessory" };
            var currentDevice = new Device(device.DeviceName.Trim(), "ET200_PRO");

            var networkSlots = HwConfigImportHelper.GetNetworkSlots(device);

            ProjectHelper.AddDevice(solutionGraph, project, currentDevice);

            var rack = CreateRackEt200Pro(currentDevice, solutionGraph);
            var slotNumber = "-1";
            var slotCounter = 0;

            // All four import properties are read as strings and are null if missing or of another
            // type. The two connection technologies and plugSet are used as article group names in
            // GetTerminalModule.
            var powerSupply = importPropertyDataList.Properties.GetKeyValue(PowerSupply) as string;
            var imConnectionTechnology = importPropertyDataList.Properties.GetKeyValue(ImConnectionTechnology) as string;
            var pmConnectionTechnology = importPropertyDataList.Properties.GetKeyValue(PmConnectionTechnology) as string;
            var plugSet = importPropertyDataList.Properties.GetKeyValue(PlugSet) as string;

            // bool.Parse accepts only "True" or "False" (case ignored) and throws on null or any
            // other text, so the PowerSupply property must be present. The first member of the
            // PowerSupply group goes into slot PS. If the group has no members, no power supply is
            // plugged.
            if (bool.Parse(powerSupply))
            {
                var powerModule = productService.GetArticleGroupMembers("ET200_PRO", EditionsFilterMode.SelectionTool, PowerSupply).FirstOrDefault();
                if (powerModule != null)
                {
                    solutionGraph.CreateModule(solutionGraph.GetSlots(rack).FirstOrDefault(slot => slot.Name == "PS"), powerModule);
                }
            }

            foreach (var currentModule in device.Modules)
            {
                var slotName = string.Format("{0:d2}", int.Parse(currentModule.Properties.GetKeyValue("SLOT") as string ?? "00"));
                if (slotName == "01")
                {
                    continue;
                }

                var mlfb = currentModule.Properties.GetKeyValue("MLFB") as string;
                if (mlfb == null)
                {
                    continue;
                }

                mlfb = mlfb.Replace(",", "");
                var help = new DeviceType(currentDevice.DeviceTypeId, productService.GetDeviceFamily(currentDevice.DeviceTypeId));
                var mlfbToRead = HwConfigImportHelper.GetMlfbToRead(help, mlfb, productService);

                if (mlfbToRead == null)
                {
                    ServiceLocator.Current.GetInstance<ILogger>().Info("MLFB == null! HwConfigMlfb=" + mlfb + ", ET200Pro", "HwConfigEt200ProImportHelper");
                    continue;
                }

                if (!HwConfigImportHelper.MlfbIsInSelectionTool(mlfbToRead, productService))
                {
                    ServiceLocator.Current.GetInstance<ILogger>().Info("MLFB == " + mlfbToRead + "not in Selection Tool, ET200Pro", "HwConfigEt200ProImportHelper");
                    continue;
                }
                // slotNumber remembers the last handled slot name, so a following entry for the
                // same slot is ignored. Here it is updated after both the accessory branch and the
                // plug branch.
                if (slotNumber != slotName)
                {
                    var moduleArticleGroups = productService.GetArticleGroupNames(mlfbToRead);

                    if (moduleArticleGroups == null)
                    {
                        continue;
                    }
                    // For a CPU, the slots are renamed once through RenameSlotsForCpu, and a CPU
                    // reported in slot 00 is moved to slot 02.
                    if (moduleArticleGroups.Contains("Cpu"))
                    {
                        if (solutionGraph.GetSlots(rack).ToList()[1].Name != IMSlotNameCpu)
                        {
                            RenameSlotsForCpu(solutionGraph.GetSlots(rack).ToList());
                        }
                        if (slotName == "00")
                        {
                            slotName = IMSlotNameCpu;
                        }
                    }
                    if (moduleArticleGroups.Any(accessoryGroups.Contains))
                    {
                        solutionGraph.CreateAccessory(currentDevice, mlfbToRead);
                        slotCounter++;
                    }
                    else
                    {
                        // Slot names are matched against the trimmed name. If the rack has no slot
                        // with that name, the module is dropped without a log entry.
                        var slot = solutionGraph.GetSlots(rack).FirstOrDefault(item => item.Name == slotName.Trim());
                        if (null != slot)
                        {
                            var module = solutionGraph.CreateModule(slot, mlfbToRead);
                            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(module, solutionGraph, productService);
                            // The terminal module is chosen after the module's network interfaces
                            // and ports are set. A null result adds no accessory.
                            var terminalModule = GetTerminalModule(moduleArticleGroups, imConnectionTechnology, pmConnectionTechnology, plugSet, productService, 
                                currentDevice, solutionGraph, module, slot, currentCulture);
                            if (terminalModule != null)
                            {
                                solutionGraph.CreateAccessory(module, terminalModule);
                            }

                            // Leading zeros are stripped before comparing with the network slots, so "02"
                            // becomes "2". "10" stays "10".
                            if (networkSlots.Contains(slot.Name.TrimStart('0')) || moduleArticleGroups.Contains("Interfacemodule"))
                            {
                                HwConfigImportHelper.ConnectNetwork(device, module, solutionGraph);
                            }
                        }
                    }

                    slotNumber = slotName;
                }
            }
            SetDeviceProperties(currentDevice, solutionGraph, productService);
            return currentDevice;
        }

        /// <summary>
        /// RepairSwitchSaftyLocal is checked first. The Fswitch case applies only when no such
        /// module is plugged, and with neither kind plugged the properties stay unchanged.
        /// </summary>
        private static void SetDeviceProperties(Device currentDevice, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(currentDevice, "RepairSwitchSaftyLocal", solutionGraph, productService).Any())
            {
                currentDevice.Properties.SetKeyValue("Failsafe", "StandardAndFailsafe");
                currentDevice.Properties.SetKeyValue("FailsafeType", "ProfiSafeAndSolutionLocal");
            }
            else if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(currentDevice, "Fswitch", solutionGraph, productService).Any())
            {
                currentDevice.Properties.SetKeyValue("Failsafe", "StandardAndFailsafe");
                currentDevice.Properties.SetKeyValue("FailsafeType", "ProfiSafe");
            }
        }

        /// <summary>
        /// Returns the MLFB of the terminal module, plug or accessory for a newly plugged module,
        /// or null. The checks run in a fixed order and the first matching group wins, so an
        /// interface module that is also a CPU takes the catalog path. For other non-WLAN interface
        /// modules, the result is the first article found in TerminalModuleInterface, the IM
        /// connection technology group and the group named by the module's NetworkInterfaceType. An
        /// empty intersection gives null.
        /// </summary>
        private static string GetTerminalModule(IEnumerable<string> articleGroups, string imConnectionTechnology, string pmConnectionTechnology, string plugSet, IProductService productService,
            Device device, ISolutionGraph solutionGraph, Module currentModule, Slot currentSlot, CultureInfo currentCulture)
        {
            if (articleGroups.Contains("Interfacemodule") && !articleGroups.Contains("InterfacemoduleWlan"))
            {
                if (articleGroups.Contains("Cpu"))
                {
                    return GetMlfbByCatalogItem(currentModule, solutionGraph, device, currentSlot);
                }

                var networkInterface = productService.GetArticlePropertyValue(currentModule.Mlfb, "NetworkInterfaceType");

                return productService.GetArticleGroupMembers("ET200_PRO", EditionsFilterMode.SelectionTool, "TerminalModuleInterface")
                    .Intersect(productService.GetArticleGroupMembers("ET200_PRO", EditionsFilterMode.SelectionTool, imConnectionTechnology))
                    .Intersect(productService.GetArticleGroupMembers("ET200_PRO", EditionsFilterMode.SelectionTool, networkInterface.AsString(null, false)))
                    .FirstOrDefault();
            }
            // Power output modules get one fixed terminal article.
            if (articleGroups.Contains("PowermoduleOut"))
            {
                return "6ES7194-4BH00-0AA0";
            }
            // Power electronic modules get the first article found in both
            // TerminalModulePowerModule and the group named by PmConnectionTechnology.
            if (articleGroups.Contains("PowermoduleElectronic"))
            {
                return productService.GetArticleGroupMembers("ET200_PRO", EditionsFilterMode.SelectionTool, "TerminalModulePowerModule")
                    .Intersect(productService.GetArticleGroupMembers("ET200_PRO", EditionsFilterMode.SelectionTool, pmConnectionTechnology))
                    .FirstOrDefault();
            }
            if (articleGroups.Contains("ElectronicModule"))
            {
                return GetMlfbByCatalogItem(currentModule, solutionGraph, device, currentSlot);
            }
            if (articleGroups.Contains("Fswitch"))
            {
                return "6ES7194-4DA00-0AA0";
            }
            // CalculateLoadGroup400VIsFull decides the plug for 400 V modules. When it returns
            // true, the module gets the first article in both SupplyPlug and the PlugSet group.
            // Otherwise it gets the first bridge plug.
            if (articleGroups.Contains("Module400V"))
            {
                return CalculationServiceEt200Pro.CalculateLoadGroup400VIsFull(device, solutionGraph, currentModule, productService)
                        ? productService.GetArticleGroupMembers("ET200_PRO", EditionsFilterMode.SelectionTool, "SupplyPlug")
                            .Intersect(productService.GetArticleGroupMembers("ET200_PRO", EditionsFilterMode.SelectionTool, plugSet))
                            .FirstOrDefault()
                        : productService.GetArticleGroupMembers("ET200_PRO", EditionsFilterMode.SelectionTool, "BridgePlug").FirstOrDefault();
            }
            // Modules in none of these groups get no accessory.
            return null;
        }

        /// <summary>
        /// Uses the accessory-type reader for the module's MLFB, filtered by graph, device and
        /// slot, and returns its first additional accessory. An invalid reader or an empty result
        /// gives null.
        /// </summary>
        private static string GetMlfbByCatalogItem(Module currentModule, ISolutionGraph solutionGraph, Device device, Slot currentSlot)
        {
            var accessoryTypeReader = ServiceLocator.Current.GetInstance<IAccessoryTypeService>().GetAccessoryTypeReader(currentModule.Mlfb);
            if (!accessoryTypeReader.IsValid)
            {
                return null;
            }
            accessoryTypeReader.Filter(solutionGraph, device, currentSlot);
            return accessoryTypeReader.GetAdditionalAccessory().FirstOrDefault();
        }

        /// <summary>
        /// Renames the second slot to "02". It then adds 3 to the number in the name of each slot
        /// whose SlotPositionInRack is 2 or more, so "02" becomes "05" and "17" becomes "20".
        /// Convert.ToInt32 needs those names to be numeric.
        /// </summary>
        private static void RenameSlotsForCpu(IList<Slot> slots)
        {
            slots[1].Name = IMSlotNameCpu;
            foreach (var slot in slots.Where(s => s.SlotPositionInRack >= 2))
            {
                slot.Name = string.Format("{0:D2}", Convert.ToInt32(slot.Name) + 3);
            }
        }
    }
}
