/*
 * Decides which catalog entries may be offered for one rack slot of a device. Accessories are
 * always kept. Slot 0 and slot 1 are gated by folder, and every other slot goes through a check
 * chosen by the id of the entry's top parent folder. Most checks look at the module in the
 * predecessor slot and at the disconnection groups that CalculationServiceEt200Pro computes for
 * the device, and the device properties Failsafe and FailsafeType drive the failsafe rules. An
 * entry is rejected by a false result, or kept but marked disabled through IsEnabled and
 * IsEnabledTextId, and the surviving list is passed to FilterHelperMotion.ApplyMotionFiter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.SelectionTool.Business.Filters.Helper;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    internal class CatalogFilterEt200Pro : ICatalogFilter
    {
        /// <summary>
        /// Catalog folder ids, matched against CatalogItem.Id directly or through
        /// CheckCatalogItemsForId. RepairSwitch is also compared with the article group names of
        /// the predecessor module, so it serves as both a folder id and an article group name.
        /// </summary>
        private const string RfId = "RfId";
        private const string IoLinkModule = "IO_Link_Module";
        private const string Accessories = "Accessories_Folder";
        private const string CpuModules = "CpuModules";
        private const string DisconnectingModule = "DisconnectingModule";
        private const string ElectronicModules = "ElectronicModules";
        private const string AnalogInputs = "Analog_Inputs";
        private const string AnalogOutputs = "Analog_Outputs";
        private const string DigitalInputs = "Digital_Inputs";
        private const string DigitalInputsOutputs = "Digital_Inputs_Outputs";
        private const string DigitalOutputs = "Digital_Outputs";
        private const string FSwitch = "F_Switch";
        private const string FrequencyConverter = "FrequencyConverter";
        private const string InterfaceModule = "InterfaceModule";
        private const string MotorStarter = "MotorStarter";
        private const string PowerModule = "PowerModule";
        private const string PowerSupply = "PowerSupply_Folder";
        private const string RepairSwitch = "RepairSwitch";
        private const string Valve = "Valve";

        /// <summary>
        /// Only these two positions get their own branch in GetFilterItems; every other position
        /// goes through the top-parent checks.
        /// </summary>
        private const int PowerSupplySlotPositionInRack = 0;
        private const int InterfaceModuleSlotPositionInRack = 1;

        /// <summary>
        /// Text ids written to IsEnabledTextId when an entry stays in the result but is marked
        /// disabled, so the reason can be shown next to it.
        /// </summary>
        private const string CatalogDisabledTextIdFFrequencyConverterOnlyWithFSwitch = "CatalogDisabled.Et200Pro.CatalogDisabledTextIdFFrequencyConverterOnlyWithFSwitch";
        private const string CatalogDisabledTextIdFrequencyConverterNotWithFSwitch = "CatalogDisabled.Et200Pro.CatalogDisabledTextIdFrequencyConverterNotWithFSwitch";
        private const string CatalogDisabledTextIdFSwitchOnlyWithFailsafe = "CatalogDisabled.Et200Pro.CatalogDisabledTextIdFSwitchOnlyWithFailsafe";
        private const string CatalogDisabledTextIdFSwitchNotWithDisconnectionModuleRepairSwitchAndFSwitch = "CatalogDisabled.Et200Pro.CatalogDisabledTextIdFSwitchNotWithDiscModuleRepairSwitchAndFSwitch";
        private const string CatalogDisabledTextIdNotAvaibleForEthernetIp = "CatalogDisabled.Et200Pro.CatalogDisabledTextIdNotAvaibleForEthernetIp";

        /// <summary>
        /// Returns true on every path, so it never removes an article; its only effect is disabling
        /// one. The article is disabled when the device's first plugged "Interfacemodule" module is
        /// in the "EthernetIp" group and the article is not in "AvailableForEthernetIp". Without a
        /// plugged interface module nothing changes, and interface modules themselves are never
        /// disabled here.
        /// </summary>
        private static bool CheckArticleDeviceNetEthernetIp(Device device, CatalogItem catalogItem, ISolutionGraph solutionGraph, IProductService productService)
        {
            Module interfaceModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", solutionGraph, productService).FirstOrDefault();
            if (null == interfaceModule)
            {
                return true;
            }

            List<string> articleGroups = productService.GetArticleGroupNames(catalogItem.Mlfb).ToList();
            if (articleGroups.Contains("Interfacemodule"))
            {
                return true;
            }

            var moduleArticleGroups = productService.GetArticleGroupNames(interfaceModule.Mlfb).ToList();
            if (moduleArticleGroups.Contains("EthernetIp"))
            {
                if (!articleGroups.Contains("AvailableForEthernetIp"))
                {
                    catalogItem.IsEnabled = false;
                    catalogItem.IsEnabledTextId = CatalogDisabledTextIdNotAvaibleForEthernetIp;
                }
            }

            return true;
        }

        /// <summary>
        /// Routes the entry to the check for its top-level folder. Entries under any other top
        /// parent, such as Accessories or PowerSupply, are accepted unchanged.
        /// </summary>
        private bool CheckCatalogItemByTopParent(CatalogItem topParentCatalogItem, CatalogItem catalogItem, Slot currentSlot, Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            switch (topParentCatalogItem.Id)
            {
                case ElectronicModules:
                    return CheckCatalogItemsForElectronicModules(catalogItem, currentSlot, device, solutionGraph, productService);

                case PowerModule:
                    return CheckCatalogItemsForPowerModules(catalogItem, currentSlot, solutionGraph, productService);

                case FSwitch:
                    return CheckCatalogItemsForFSwitch(catalogItem, currentSlot, device, solutionGraph, productService);

                case DisconnectingModule:
                    return CheckCatalogItemsForDisconnectingModule(catalogItem, currentSlot, device, solutionGraph, productService);

                case RepairSwitch:
                    return CheckCatalogItemsForRepairSwitch(catalogItem, currentSlot, device, solutionGraph, productService);

                case MotorStarter:
                    return CheckCatalogItemsForMotorStarter(catalogItem, currentSlot, device, solutionGraph, productService);

                case FrequencyConverter:
                    return CheckCatalogItemsForFrequencyConverter(catalogItem, currentSlot, device, solutionGraph, productService);

                default:
                    return true;
            }
        }

        /// <summary>
        /// Accepts a disconnecting module only when there is a predecessor slot holding a module
        /// that belongs to a disconnection group. That module must not make
        /// NonFrailModuleAndDisconnectingGroup true. Either the group has no DisconnectionModule
        /// yet, or the predecessor itself is the DisconnectionModule.
        /// </summary>
        private static bool CheckCatalogItemsForDisconnectingModule(CatalogItem catalogItem, Slot currentSlot, Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == catalogItem)
            {
                return false;
            }

            if (string.IsNullOrEmpty(catalogItem.Id))
            {
                return false;
            }

            Slot preSlot = SlotHelper.GetPredecessorSlot(solutionGraph, currentSlot, true);
            if (null == preSlot)
            {
                return false;
            }

            // A predecessor inside a group that is neither Module400V nor Fswitch rules the entry
            // out before the group lookup below.
            if (NonFrailModuleAndDisconnectingGroup(device, preSlot, solutionGraph, productService))
            {
                return false;
            }

            Module preModule = SlotHelper.GetModule(solutionGraph, preSlot);
            if (null == preModule)
            {
                return false;
            }

            IEnumerable<DisconnectingGroupModule> groups = CalculationServiceEt200Pro.GetDisconnectionGroups(device, solutionGraph, productService);

            DisconnectingGroupModule disconnectionGroup = null;
            // When more than one group contains the predecessor module, the loop leaves the last
            // match in disconnectionGroup.
            foreach (var disconnectingGroupModule in groups.Where(disconnectingGroup => disconnectingGroup.Modules.Contains(preModule)))
            {
                disconnectionGroup = disconnectingGroupModule;
            }

            if (null == disconnectionGroup)
            {
                return false;
            }

            // Example: group [Fswitch, EM] with predecessor EM has no DisconnectionModule, so the
            // entry is accepted. Group [DisconnectionModule, X] with predecessor X fails the final
            // test, while the same group with the DisconnectionModule as predecessor passes it.
            if (!disconnectionGroup.Modules.Any(module => productService.IsMemberOfArticleGroup(module.Mlfb, "DisconnectionModule")))
            {
                return true;
            }

            return productService.IsMemberOfArticleGroup(preModule.Mlfb, "DisconnectionModule");
        }

        /// <summary>
        /// Filters electronic modules and their subfolders. The device must be non-null, otherwise
        /// an exception is thrown. The ElectronicModules folder itself always passes.
        /// </summary>
        private static bool CheckCatalogItemsForElectronicModules(CatalogItem catalogItem, Slot currentSlot, Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == catalogItem)
            {
                return false;
            }

            if (null == device)
            {
                throw new Exception("device from slot is null");
            }

            if (string.IsNullOrEmpty(catalogItem.Id))
            {
                return false;
            }

            if (catalogItem.Id == ElectronicModules)
            {
                return true;
            }

            // For a standard-and-failsafe device using ProfiSafe, only entries found under the
            // digital, analog, valve, RfId or IO-Link folders are allowed.
            if (device.Properties.GetKeyValue("Failsafe") as string == "StandardAndFailsafe" && device.Properties.GetKeyValue("FailsafeType") as string == "ProfiSafe")
            {
                if (!catalogItem.CheckCatalogItemsForId(DigitalInputs) && !catalogItem.CheckCatalogItemsForId(DigitalInputsOutputs) && !catalogItem.CheckCatalogItemsForId(DigitalOutputs) && !catalogItem.CheckCatalogItemsForId(AnalogInputs) && !catalogItem.CheckCatalogItemsForId(AnalogOutputs) && !catalogItem.CheckCatalogItemsForId(Valve) && !catalogItem.CheckCatalogItemsForId(RfId) && !catalogItem.CheckCatalogItemsForId(IoLinkModule))
                {
                    return false;
                }
            }

            Slot preSlot = SlotHelper.GetPredecessorSlot(solutionGraph, currentSlot, true);
            if (null == preSlot)
            {
                return false;
            }

            var preArticleGroups = preSlot.GetModuleArticleGroups(solutionGraph, productService).ToList();
            // An electronic module may not sit directly behind a disconnection module or a repair
            // switch.
            if (preArticleGroups.Contains("DisconnectionModule") || preArticleGroups.Contains(RepairSwitch))
            {
                return false;
            }

            // Inside a disconnection group started by an Fswitch, only digital outputs and valves
            // are allowed.
            if (FswitchDisconnectingGroup(device, preSlot, solutionGraph, productService) && !catalogItem.CheckCatalogItemsForId(DigitalOutputs) && !catalogItem.CheckCatalogItemsForId(Valve))
            {
                return false;
            }

            // Folders without an Mlfb skip the article rules below and pass.
            if (!string.IsNullOrEmpty(catalogItem.Mlfb))
            {
                if (!productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "ElectronicModule"))
                {
                    return false;
                }

                // Failsafe articles are rejected when IsSolutionLocalOnly is true for the device.
                if (IsSolutionLocalOnly(device) && productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "Failsafe"))
                {
                    return false;
                }

                // An article is rejected when the device has no Failsafe property. "Standard"
                // excludes Failsafe articles, and any other value accepts the article.
                string failsafe = device.Properties.GetKeyValue("Failsafe") as string;
                if (string.IsNullOrEmpty(failsafe))
                {
                    return false;
                }

                if (failsafe == "Standard")
                {
                    return productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "Failsafe") ? false : true;
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// Returns false only when the item, its id or the predecessor slot is missing, or when
        /// NonFrailModuleAndDisconnectingGroup holds. Every other case returns true, sometimes with
        /// the item disabled.
        /// </summary>
        private static bool CheckCatalogItemsForFrequencyConverter(CatalogItem catalogItem, Slot currentSlot, Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == catalogItem)
            {
                return false;
            }

            if (string.IsNullOrEmpty(catalogItem.Id))
            {
                return false;
            }

            Slot preSlot = SlotHelper.GetPredecessorSlot(solutionGraph, currentSlot, true);
            if (null == preSlot)
            {
                return false;
            }

            if (NonFrailModuleAndDisconnectingGroup(device, preSlot, solutionGraph, productService))
            {
                return false;
            }

            // A failsafe converter outside any disconnection group stays enabled only if it is
            // also in the "Standard" group; otherwise it is disabled with the "only with FSwitch"
            // text.
            if (productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "Failsafe"))
            {
                Module preModule = SlotHelper.GetModule(solutionGraph, preSlot);

                DisconnectingGroupModule disconnectionGroup = CalculationServiceEt200Pro.GetDisconnectionGroups(device, solutionGraph, productService).FirstOrDefault(group => group.Modules.Contains(preModule));
                if (null == disconnectionGroup)
                {
                    if (productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "Standard"))
                    {
                        return true;
                    }

                    catalogItem.IsEnabled = false;
                    catalogItem.IsEnabledTextId = CatalogDisabledTextIdFFrequencyConverterOnlyWithFSwitch;
                    return true;
                }

                // Inside a group, a DisconnectionModule placed before the current slot disables
                // the converter. Example: DisconnectionModule at position 3, current slot at 5, so
                // 3 < 5 and the entry is disabled.
                if (disconnectionGroup.Modules.Any(m => productService.IsMemberOfArticleGroup(m.Mlfb, "DisconnectionModule") && ArticleHelper.GetSlot(solutionGraph, m).SlotPositionInRack < currentSlot.SlotPositionInRack))
                {
                    catalogItem.IsEnabled = false;
                    catalogItem.IsEnabledTextId = CatalogDisabledTextIdFFrequencyConverterOnlyWithFSwitch;
                }
            }
            else if (!string.IsNullOrEmpty(catalogItem.Mlfb))
            {
                // A non-failsafe converter with an Mlfb is disabled when the predecessor belongs
                // to a group whose start module is an Fswitch.
                if (FswitchDisconnectingGroup(device, preSlot, solutionGraph, productService))
                {
                    catalogItem.IsEnabled = false;
                    catalogItem.IsEnabledTextId = CatalogDisabledTextIdFrequencyConverterNotWithFSwitch;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false only for a missing item, id or predecessor slot. All other outcomes keep
        /// the F-switch entry, either enabled or disabled with one of two text ids.
        /// </summary>
        private static bool CheckCatalogItemsForFSwitch(CatalogItem catalogItem, Slot currentSlot, Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == catalogItem)
            {
                return false;
            }

            if (string.IsNullOrEmpty(catalogItem.Id))
            {
                return false;
            }

            Slot preSlot = SlotHelper.GetPredecessorSlot(solutionGraph, currentSlot, true);
            if (null == preSlot)
            {
                return false;
            }

            var preArticleGroups = preSlot.GetModuleArticleGroups(solutionGraph, productService).ToList();
            // An F-switch may not follow a disconnection module, a repair switch or another
            // F-switch; "Fswitch" here is the article group name, not the FSwitch folder id.
            if (preArticleGroups.Contains("DisconnectionModule") || preArticleGroups.Contains(RepairSwitch) || preArticleGroups.Contains("Fswitch"))
            {
                catalogItem.IsEnabled = false;
                catalogItem.IsEnabledTextId = CatalogDisabledTextIdFSwitchNotWithDisconnectionModuleRepairSwitchAndFSwitch;
                return true;
            }

            // A missing Failsafe property, "Standard", or a SolutionLocal-only configuration all
            // disable the entry with the "only with failsafe" text.
            string failsafe = device.Properties.GetKeyValue("Failsafe") as string;
            if (string.IsNullOrEmpty(failsafe))
            {
                catalogItem.IsEnabled = false;
                catalogItem.IsEnabledTextId = CatalogDisabledTextIdFSwitchOnlyWithFailsafe;
                return true;
            }

            if (failsafe == "Standard")
            {
                catalogItem.IsEnabled = false;
                catalogItem.IsEnabledTextId = CatalogDisabledTextIdFSwitchOnlyWithFailsafe;
                return true;
            }

            if (IsSolutionLocalOnly(device))
            {
                catalogItem.IsEnabled = false;
                catalogItem.IsEnabledTextId = CatalogDisabledTextIdFSwitchOnlyWithFailsafe;
                return true;
            }

            // Behind a PowermoduleElectronic module the entry is accepted without looking at
            // disconnection groups.
            Module preModule = SlotHelper.GetModule(solutionGraph, preSlot);
            if (productService.IsMemberOfArticleGroup(preModule.Mlfb, "PowermoduleElectronic"))
            {
                return true;
            }

            List<DisconnectingGroupModule> disconnectionGroups = CalculationServiceEt200Pro.GetDisconnectionGroups(device, solutionGraph, productService).ToList();
            if (!disconnectionGroups.Any())
            {
                return true;
            }

            DisconnectingGroupModule disconnectingGroup = disconnectionGroups.FirstOrDefault(group => group.Modules.Contains(preModule));
            if (null == disconnectingGroup)
            {
                return true;
            }

            // A group that already holds an Fswitch module disables the entry, so the
            // predecessor's group ends up with at most one F-switch added through this filter.
            if (disconnectingGroup.Modules.Any(module => productService.IsMemberOfArticleGroup(module.Mlfb, "Fswitch")))
            {
                catalogItem.IsEnabled = false;
                catalogItem.IsEnabledTextId = CatalogDisabledTextIdFSwitchNotWithDisconnectionModuleRepairSwitchAndFSwitch;
                return true;
            }

            return true;
        }

        /// <summary>
        /// Used only for slot 1. Only entries under the InterfaceModule or CpuModules folders pass.
        /// For "Interfacemodule" articles, Failsafe "Standard" rejects Failsafe articles. An empty
        /// FailsafeType accepts the article. ProfiSafe or ProfiSafeAndSolutionLocal take the
        /// article's "Profisafe" property as the result, and other values accept it. Articles
        /// outside "Interfacemodule", such as CPUs, pass unchanged.
        /// </summary>
        private static bool CheckCatalogItemsForInterfaceModules(CatalogItem catalogItem, Device device, IProductService productService)
        {
            if (null == catalogItem)
            {
                return false;
            }

            if (null == device)
            {
                throw new Exception("device from slot is null");
            }

            if (string.IsNullOrEmpty(catalogItem.Id))
            {
                return false;
            }

            if (!catalogItem.CheckCatalogItemsForId(InterfaceModule) && !catalogItem.CheckCatalogItemsForId(CpuModules))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(catalogItem.Mlfb) && productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "Interfacemodule"))
            {
                if ((device.Properties.GetKeyValue("Failsafe") as string) == "Standard")
                {
                    if (productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "Failsafe"))
                    {
                        return false;
                    }
                }
                else
                {
                    string failsafe = device.Properties.GetKeyValue("FailsafeType") as string;
                    if (string.IsNullOrEmpty(failsafe))
                    {
                        return true;
                    }

                    if (failsafe == "ProfiSafe" || failsafe == "ProfiSafeAndSolutionLocal")
                    {
                        return productService.GetArticlePropertyValue(catalogItem.Mlfb, "Profisafe").AsBool();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Rejects motor starters behind a RepairSwitchSaftyLocal module or when
        /// NonFrailModuleAndDisconnectingGroup holds. Electronic motor starters then face the
        /// placement rules below, and other starters pass.
        /// </summary>
        private static bool CheckCatalogItemsForMotorStarter(CatalogItem catalogItem, Slot currentSlot, Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == catalogItem)
            {
                return false;
            }

            if (string.IsNullOrEmpty(catalogItem.Id))
            {
                return false;
            }

            Slot preSlot = SlotHelper.GetPredecessorSlot(solutionGraph, currentSlot, true);
            if (null == preSlot)
            {
                return false;
            }

            if (preSlot.GetModuleArticleGroups(solutionGraph, productService).Contains("RepairSwitchSaftyLocal"))
            {
                return false;
            }

            if (NonFrailModuleAndDisconnectingGroup(device, preSlot, solutionGraph, productService))
            {
                return false;
            }

            // IsProfiSafeAndSlotInNoDisconnectingGroup returns false for any non-null device, so
            // this step only throws on a null device.
            if (IsProfiSafeAndSlotInNoDisconnectingGroup(device))
            {
                return false;
            }

            // For electronic starters, a missing predecessor module accepts the entry. An Fswitch
            // or RepairSwitchSaftyLocal predecessor rejects it, and a DisconnectionModule
            // predecessor accepts it. A predecessor outside any group also accepts it.
            if (productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "ElectronicMotorStarter"))
            {
                Module preModule = SlotHelper.GetModule(solutionGraph, preSlot);

                if (null == preModule)
                {
                    return true;
                }

                if (productService.IsMemberOfArticleGroup(preModule.Mlfb, "Fswitch") || productService.IsMemberOfArticleGroup(preModule.Mlfb, "RepairSwitchSaftyLocal"))
                {
                    return false;
                }

                if (productService.IsMemberOfArticleGroup(preModule.Mlfb, "DisconnectionModule"))
                {
                    return true;
                }

                DisconnectingGroupModule disconnectionGroup = CalculationServiceEt200Pro.GetDisconnectionGroups(device, solutionGraph, productService).FirstOrDefault(g => g.Modules.Contains(preModule));

                if (null == disconnectionGroup)
                {
                    return true;
                }

                // Within a group, a DisconnectionModule must sit before the predecessor. Example:
                // DisconnectionModule at position 2 and predecessor at 4, so 2 < 4 and the starter
                // is accepted; without such a module it is rejected.
                if (!disconnectionGroup.Modules.Any(m => productService.IsMemberOfArticleGroup(m.Mlfb, "DisconnectionModule") && ArticleHelper.GetSlot(solutionGraph, m).SlotPositionInRack < ArticleHelper.GetSlot(solutionGraph, preModule).SlotPositionInRack))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Power modules may not follow a disconnection module or a repair switch. A
        /// PowermoduleElectronic additionally may not follow an interface module or another
        /// PowermoduleElectronic, so two of them never stand back to back.
        /// </summary>
        private static bool CheckCatalogItemsForPowerModules(CatalogItem catalogItem, Slot currentSlot, ISolutionGraph solutionGraph,
            IProductService productService)
        {
            if (null == catalogItem)
            {
                return false;
            }

            if (string.IsNullOrEmpty(catalogItem.Id))
            {
                return false;
            }

            Slot preSlot = SlotHelper.GetPredecessorSlot(solutionGraph, currentSlot, true);
            if (null == preSlot)
            {
                return false;
            }

            var preArticleGroups = preSlot.GetModuleArticleGroups(solutionGraph, productService).ToList();
            if (preArticleGroups.Contains("DisconnectionModule") || preArticleGroups.Contains(RepairSwitch))
            {
                return false;
            }

            if (productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "PowermoduleElectronic"))
            {
                if (preArticleGroups.Contains("Interfacemodule") || preArticleGroups.Contains("PowermoduleElectronic"))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rejects a repair switch directly behind another repair switch, or when
        /// NonFrailModuleAndDisconnectingGroup holds. It is also rejected behind a
        /// DisconnectionModule that itself follows a repair switch. Safety-local repair switches
        /// then need a matching FailsafeType.
        /// </summary>
        private bool CheckCatalogItemsForRepairSwitch(CatalogItem catalogItem, Slot currentSlot, Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == catalogItem)
            {
                return false;
            }

            if (string.IsNullOrEmpty(catalogItem.Id))
            {
                return false;
            }

            Slot preSlot = SlotHelper.GetPredecessorSlot(solutionGraph, currentSlot, true);
            if (null == preSlot)
            {
                return false;
            }

            if (preSlot.GetModuleArticleGroups(solutionGraph, productService).Any(articleGroup => articleGroup == RepairSwitch))
            {
                return false;
            }

            if (NonFrailModuleAndDisconnectingGroup(device, preSlot, solutionGraph, productService))
            {
                return false;
            }

            // Example: slot 3 holds a RepairSwitch, slot 4 a DisconnectionModule, and the current
            // slot is 5. The two predecessors match, so the entry is rejected.
            Slot prepreSlot = SlotHelper.GetPredecessorSlot(solutionGraph, preSlot, true);
            if (null != prepreSlot)
            {
                if (preSlot.GetModuleArticleGroups(solutionGraph, productService).Any(articleGroup => articleGroup == "DisconnectionModule"))
                {
                    Module prepreModule = SlotHelper.GetModule(solutionGraph, prepreSlot);

                    if (null != prepreModule)
                    {
                        if (prepreSlot.GetModuleArticleGroups(solutionGraph, productService).Contains(RepairSwitch))
                        {
                            return false;
                        }
                    }
                }
            }

            if (IsProfiSafeAndSlotInNoDisconnectingGroup(device))
            {
                return false;
            }

            // RepairSwitchSaftyLocal articles are allowed only when FailsafeType is
            // "SolutionLocal" or "ProfiSafeAndSolutionLocal"; an empty value rejects them.
            if (!string.IsNullOrEmpty(catalogItem.Mlfb) && productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "RepairSwitchSaftyLocal"))
            {
                if (null == device)
                {
                    throw new Exception("device from slot is null");
                }

                string failsafe = device.Properties.GetKeyValue("FailsafeType") as string;
                if (string.IsNullOrEmpty(failsafe))
                {
                    return false;
                }

                return failsafe == "SolutionLocal" || failsafe == "ProfiSafeAndSolutionLocal";
            }

            return true;
        }

        /// <summary>
        /// True only when the predecessor module lies in a disconnection group whose StartModule is
        /// in the "Fswitch" group. When there are no groups, or none contains the predecessor, it
        /// returns false.
        /// </summary>
        private static bool FswitchDisconnectingGroup(Device device, Slot preSlot, ISolutionGraph solutionGraph, IProductService productService)
        {
            Module preModule = SlotHelper.GetModule(solutionGraph, preSlot);
            List<DisconnectingGroupModule> groups = CalculationServiceEt200Pro.GetDisconnectionGroups(device, solutionGraph, productService).ToList();
            if (!groups.Any())
            {
                return false;
            }

            DisconnectingGroupModule disconnectionGroup = groups.FirstOrDefault(group => group.Modules.Contains(preModule));
            if (null != disconnectionGroup && productService.IsMemberOfArticleGroup(disconnectionGroup.StartModule.Mlfb, "Fswitch"))
            {
                return true;
            }

            return false;
        }

        #region ICatalogFilter Members

        /// <summary>
        /// Builds the result in catalog order: accessories first pass unconditionally. Then the
        /// empty-predecessor rule, the EthernetIp check, the per-position rules and the
        /// folder-children check run in that order, each able to skip the entry.
        /// </summary>
        public IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
        {
            List<CatalogItem> filteredCatalogItems = new List<CatalogItem>();
            catalogList = catalogList.ToList();

            foreach (CatalogItem item in catalogList)
            {
                if (item.CheckCatalogItemsForId(Accessories))
                {
                    filteredCatalogItems.Add(item);
                    continue;
                }

                // While the slot before this one is empty, no catalog entries but accessories are
                // offered, so the entry is skipped; the interface module slot is exempt because it
                // is where the rack starts to fill.
                if (slot.PredecessorSlotIsEmpty(solutionGraph) && slot.SlotPositionInRack != InterfaceModuleSlotPositionInRack)
                {
                    continue;
                }

                // The top parent is worked out once here and reused both by the default branch and
                // by the predicate for folder children.
                CatalogItem topCatalogItem = item.GetTopParentWithoutDevice(null);

                // CheckArticleDeviceNetEthernetIp always returns true, so this never skips; it can
                // only leave the article disabled.
                if (item.IsArticle && !CheckArticleDeviceNetEthernetIp(device, item, solutionGraph, productService))
                {
                    continue;
                }

                // Slot 0 accepts articles or entries under PowerSupply without further checks.
                // Slot 1 accepts articles or entries under the InterfaceModule or CpuModules
                // folders that pass CheckCatalogItemsForInterfaceModules.
                switch (slot.SlotPositionInRack)
                {
                    case PowerSupplySlotPositionInRack:
                        if (!(item.IsArticle || item.CheckCatalogItemsForId(PowerSupply)))
                        {
                            continue;
                        }

                        break;

                    case InterfaceModuleSlotPositionInRack:
                        if (!item.IsArticle && !item.CheckCatalogItemsForId(InterfaceModule) && !item.CheckCatalogItemsForId(CpuModules))
                        {
                            continue;
                        }

                        if (!CheckCatalogItemsForInterfaceModules(item, device, productService))
                        {
                            continue;
                        }

                        break;

                    default:
                        // At any other position, power supply, interface module and CPU folders
                        // are dropped, and everything else must pass the top-parent check.
                        if ((!item.IsArticle && item.CheckCatalogItemsForId(PowerSupply)) ||
                            (!item.IsArticle && (item.CheckCatalogItemsForId(InterfaceModule) || item.CheckCatalogItemsForId(CpuModules))) ||
                            !CheckCatalogItemByTopParent(topCatalogItem, item, slot, device, solutionGraph, productService))
                        {
                            continue;
                        }

                        break;
                }

                // A folder is kept only when HasCatalogFolderValidChildren accepts it using the
                // same top-parent check as predicate, so folders that would open empty are not
                // offered.
                if (!item.IsArticle && !item.HasCatalogFolderValidChildren(device, solutionGraph, slot, productService, item1 => CheckCatalogItemByTopParent(topCatalogItem, item1, slot, device, solutionGraph, productService)))
                {
                    continue;
                }

                filteredCatalogItems.Add(item);
            }

            // The motion filter runs on the already filtered list and its result is returned.
            filteredCatalogItems = FilterHelperMotion.ApplyMotionFiter(filteredCatalogItems, productService, solutionGraph, device);

            return filteredCatalogItems;
        }

        #endregion ICatalogFilter Members

        /// <summary>
        /// Throws ArgumentNullException for a null device and returns false for every other device,
        /// so callers can only fail here by exception.
        /// </summary>
        private static bool IsProfiSafeAndSlotInNoDisconnectingGroup(Device device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            if (null == device)
            {
                throw new Exception("device from slot is null");
            }

            return false;
        }

        /// <summary>
        /// True only when Failsafe is not "Standard" and FailsafeType is exactly "SolutionLocal".
        /// Example: "StandardAndFailsafe" with "SolutionLocal" gives true, while
        /// "ProfiSafeAndSolutionLocal" gives false.
        /// </summary>
        private static bool IsSolutionLocalOnly(Device device)
        {
            if (null == device)
            {
                throw new Exception("device is null");
            }

            string failsafe = device.Properties.GetKeyValue("Failsafe") as string;
            if ("Standard" == failsafe)
            {
                return false;
            }

            return "SolutionLocal" == device.Properties.GetKeyValue("FailsafeType") as string;
        }

        /// <summary>
        /// True when the predecessor module belongs to a disconnection group and is neither a
        /// Module400V nor an Fswitch module. The disconnecting module, frequency converter, motor
        /// starter and repair switch checks reject their entry in that case.
        /// </summary>
        private static bool NonFrailModuleAndDisconnectingGroup(Device device, Slot preSlot, ISolutionGraph solutionGraph, IProductService productService)
        {
            Module preModule = SlotHelper.GetModule(solutionGraph, preSlot);
            List<DisconnectingGroupModule> groups = CalculationServiceEt200Pro.GetDisconnectionGroups(device, solutionGraph, productService).ToList();
            if (!groups.Any())
            {
                return false;
            }

            DisconnectingGroupModule disconnectionGroup = groups.FirstOrDefault(group => group.Modules.Contains(preModule));
            if (disconnectionGroup != null && !productService.IsMemberOfArticleGroup(preModule.Mlfb, "Module400V") && !productService.IsMemberOfArticleGroup(preModule.Mlfb, "Fswitch"))
            {
                return true;
            }

            return false;
        }
    }
}
