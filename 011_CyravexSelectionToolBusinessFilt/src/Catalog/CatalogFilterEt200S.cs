/*
 * Filters the catalog offered for one slot of an ET 200S device, using the module in the preceding
 * slot, the device's interface module and the load groups that module belongs to. GetFilterItems
 * is the only public method. It works these out once and then walks the catalog lazily. Articles
 * pass through a chain of article checks plus temperature and environment checks. Folders pass
 * folder checks, and a folder is also dropped when none of its children survive. Some checks keep
 * an item but switch it off by setting IsEnabled to false and IsEnabledTextId, so the caller can
 * show it greyed out with a reason instead of hiding it.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.SelectionTool.Business.Filters.Helper;
using Cyravex.Business.SelectionTool.Specific;
using Et200SHelper = Cyravex.Business.SelectionTool.Specific.IoSystems.S.Helper;
using System;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    internal class CatalogFilterEt200S : ICatalogFilter
    {
        /// <summary>
        /// Catalog folder ids and article group names that are compared against CatalogItem.Id,
        /// ParentCatalogItem.Id or the article group lists below.
        /// </summary>
        private const string Accessories = "Accessories_Folder";
        private const string BrakeControlModule = "BrakeControlModule";
        private const string CommunicationModules = "CommunicationModules";
        private const string CpuModules = "CpuModules";
        private const string DeviceNet = "DeviceNet";
        private const string DistanceModule = "DistanceModule";
        private const string DpMasterInterface = "DpMasterInterface";
        private const string ElectronicModules = "ElectronicModules";
        private const string EthernetIp = "EthernetIp";
        private const string ForElectronicModules = "ForElectronicModules";
        private const string ForFailsafeShutDownStandardModules = "ForFailsafeShutDownStandardModules";
        private const string Interfacemodules = "Interfacemodules";
        private const string MotorStarter ="MotorStarter";
        private const string PowerModule = "PowerModule";
        private const string Profibus = "Profibus";
        private const string Profinet = "Profinet";
        /// <summary>
        /// Text ids written to CatalogItem.IsEnabledTextId when an item is kept in the list but
        /// switched off.
        /// </summary>
        private const string CatalogDisabledTextIdEt200SInterfaceModuleConfigurationControl = "CatalogDisabled.ET_200S.InterfaceModuleConfigurationControl";
        private const string CatalogDisabledTextIdEt200SModuleNotForPowermodule = "CatalogDisabled.ET_200S.ModuleNotForPowermodule";

        /// <summary>
        /// Applies only when the device property ConfigurationControl holds exactly bool.TrueString
        /// ("True"). Any other value, or a missing one, lets every article through. An interface
        /// module outside the three listed groups is disabled but not rejected, and it still goes
        /// on to the power module test. Articles in the listed power module groups are rejected
        /// outright.
        /// </summary>
        private static bool CheckArticleConfigurationControl(Device device, CatalogItem catalogItem, IList<string> catalogItemArticleGroupNames)
        {
            string configurationControl = device.Properties.GetKeyValue("ConfigurationControl") as string;
            if(configurationControl != bool.TrueString)
            {
                return true;
            }
            if(catalogItemArticleGroupNames.Contains("Interfacemodule"))
            {
                if(catalogItemArticleGroupNames.Contains("Interfacmodule151Standard")
                   || catalogItemArticleGroupNames.Contains("Interfacmodule151Fo")
                   || catalogItemArticleGroupNames.Contains("Interfacmodule151HighFeature"))
                {
                    return true;
                }
                // This is a side effect on the shared CatalogItem. It stays set even if a later
                // check in CheckArticleIsAllowed rejects the item.
                catalogItem.IsEnabled = false;
                catalogItem.IsEnabledTextId = CatalogDisabledTextIdEt200SInterfaceModuleConfigurationControl;
            }

            if(catalogItemArticleGroupNames.Contains("PowermoduleElectronicRo")
               ||catalogItemArticleGroupNames.Contains("PowermodulePmeFpm")
               || catalogItemArticleGroupNames.Contains("PowermodulePmeFpp"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rejects articles that clash with the device's Failsafe and FailsafeType settings or with
        /// the power modules feeding the current load groups. An empty or missing Failsafe value
        /// accepts everything and skips the load group tests. The article group list itself is not
        /// null-checked.
        /// </summary>
        private bool CheckArticleFailsafe(Device device, CatalogItem catalogItem, IList<string> catalogItemArticleGroupNames, LoadGroupModule electronicLoadGroup, LoadGroupModule motorstarterLoadGroup, IProductService productService)
        {
            if(null == device)
            {
                throw new ArgumentNullException("device");
            }
            if(productService == null)
            {
                throw new ArgumentNullException("productService");
            }
            if(null == catalogItem)
            {
                throw new ArgumentNullException("catalogItem");
            }

            string failsafe = device.Properties.GetKeyValue("Failsafe") as string;

            if(String.IsNullOrEmpty(failsafe))
            {
                return true;
            }

            string failsafeType = device.Properties.GetKeyValue("FailsafeType") as string;

            // "Standard" forbids failsafe articles. "StandardAndFailsafe" forbids interface
            // modules without failsafe support, except when the type is SolutionLocal.
            if("Standard" == failsafe)
            {
                if(catalogItemArticleGroupNames.Contains("Failsafe"))
                {
                    return false;
                }
            }
            else if("StandardAndFailsafe" == failsafe)
            {
                if("SolutionLocal" != failsafeType && catalogItemArticleGroupNames.Contains("InterfacemoduleNoFailsafe"))
                {
                    return false;
                }
            }

            if("ProfiSafe" == failsafeType)
            {
                // The first condition already requires PowermoduleMotorstarter, so the third one
                // reduces to "not Standard". Example: groups {PowermoduleMotorstarter, Standard}
                // are accepted, while {PowermoduleMotorstarter} alone is rejected unless it is
                // also PowermodulePmdFprofisafe.
                if(catalogItemArticleGroupNames.Contains("PowermoduleMotorstarter")
                    && !catalogItemArticleGroupNames.Contains("PowermodulePmdFprofisafe")
                    && !(catalogItemArticleGroupNames.Contains("PowermoduleMotorstarter") && catalogItemArticleGroupNames.Contains("Standard")))
                {
                    return false;
                }
            }
            else if("SolutionLocal" == failsafeType)
            {
                if(catalogItemArticleGroupNames.Contains("PowermodulePmdFprofisafe"))
                {
                    return false;
                }
            }

            // When the electronic load group is supplied by a PM-E F power module, electronic and
            // function modules must also be in AvailableForPmeF to be placed in it.
            if(null != electronicLoadGroup)
            {
                if(null != electronicLoadGroup.ModuleWithSupply &&
                    (productService.IsMemberOfArticleGroup(electronicLoadGroup.ModuleWithSupply.Mlfb, "PowermodulePmeFpm")
                     || productService.IsMemberOfArticleGroup(electronicLoadGroup.ModuleWithSupply.Mlfb, "PowermodulePmeFpp")))
                {
                    if(productService.IsMemberOfArticleGroup(catalogItem.Id, "ElectronicModule")
                        || productService.IsMemberOfArticleGroup(catalogItem.Id, "FunctionModule"))
                    {
                        if(!productService.IsMemberOfArticleGroup(catalogItem.Id, "AvailableForPmeF"))
                        {
                            return false;
                        }
                    }
                }
            }

            // Under a PROFIsafe motor starter power module, only failsafe motor starters are
            // allowed. Under a standard motor starter power module, only non-failsafe ones are
            // allowed.
            if(null != motorstarterLoadGroup)
            {
                if(null != motorstarterLoadGroup.ModuleWithSupply)
                {
                    if(productService.IsMemberOfArticleGroup(motorstarterLoadGroup.ModuleWithSupply.Mlfb, "PowermodulePmdFprofisafe"))
                    {
                        if(productService.IsMemberOfArticleGroup(catalogItem.Id, MotorStarter)
                            && !productService.IsMemberOfArticleGroup(catalogItem.Id, "Failsafe"))
                        {
                            return false;
                        }
                    }
                    else if(productService.IsMemberOfArticleGroup(motorstarterLoadGroup.ModuleWithSupply.Mlfb, "PowermoduleMotorstarter")
                             && productService.IsMemberOfArticleGroup(motorstarterLoadGroup.ModuleWithSupply.Mlfb, "Standard"))
                    {
                        if(productService.IsMemberOfArticleGroup(catalogItem.Id, MotorStarter)
                            && productService.IsMemberOfArticleGroup(catalogItem.Id, "Failsafe"))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// When the interface module is in the EthernetIp or DeviceNet group, an article must be
        /// flagged as available for that bus. Interface modules themselves are exempt. EthernetIp
        /// is tested first, so a module in both groups is judged by EthernetIp alone.
        /// </summary>
        private static bool CheckArticleDeviceNetEthernetIp(CatalogItem catalogItem, IList<string> catalogItemArticleGroups, Module interfaceModule, IProductService productService)
        {
            if(null == interfaceModule)
            {
                return true;
            }
            if(catalogItemArticleGroups.Contains("Interfacemodule"))
            {
                return true;
            }
            List<string> moduleArticleGroups = productService.GetArticleGroupNames(interfaceModule.Mlfb).ToList();
            if(moduleArticleGroups.Contains(EthernetIp))
            {
                return productService.IsMemberOfArticleGroup(catalogItem.Id, "AvailableForEthernetIp");
            }
            if(moduleArticleGroups.Contains(DeviceNet))
            {
                return productService.IsMemberOfArticleGroup(catalogItem.Id, "AvailableForDeviceNet");
            }
            return true;
        }

        /// <summary>
        /// Only this one interface module article number restricts the catalog. With it in place,
        /// non-interface articles need the AvailableForIm1513PNHighSpeed group. Any other interface
        /// module, or none at all, allows everything.
        /// </summary>
        private static bool CheckArticleAllowedInHighSpeedIm(CatalogItem catalogItem, IList<string> catalogItemArticleGroups, Module interfaceModule, IProductService productService)
        {
            if(null == interfaceModule)
            {
                return true;
            }
            if(interfaceModule.Mlfb != "6ES7151-3BA60-0AB0")
            {
                return true;
            }
            if(catalogItemArticleGroups.Contains("Interfacemodule"))
            {
                return true;
            }

            return productService.IsMemberOfArticleGroup(catalogItem.Id, "AvailableForIm1513PNHighSpeed");
        }

        /// <summary>
        /// Runs the article checks in a fixed order and stops at the first rejection. The order
        /// matters because ConfigurationControl and Voltage can disable an item before or after
        /// other checks run. This method is also used as the child predicate when judging folders,
        /// so those side effects reach child items too.
        /// </summary>
        private bool CheckArticleIsAllowed(Device device, CatalogItem catalogItem, IList<string> catalogItemArticleGroups, LoadGroupModule electronicLoadGroup, LoadGroupModule motorstarterLoadGroup, Module interfaceModule, IProductService productService)
        {
            if(!CheckArticleConfigurationControl(device, catalogItem, catalogItemArticleGroups))
            {
                return false;
            }

            if(!CheckArticleFailsafe(device, catalogItem, catalogItemArticleGroups, electronicLoadGroup, motorstarterLoadGroup, productService))
            {
                return false;
            }

            if(!CheckArticleAllowedInHighSpeedIm(catalogItem, catalogItemArticleGroups, interfaceModule, productService))
            {
                return false;
            }

            if(!CheckArticleVoltage(catalogItem, catalogItemArticleGroups, electronicLoadGroup, productService))
            {
                return false;
            }

            if(!CheckArticleDeviceNetEthernetIp(catalogItem, catalogItemArticleGroups, interfaceModule, productService))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Only electronic, function and IO-Link master articles are checked. Such an article is
        /// rejected when there is no load group, when the load group has no supply module, or when
        /// the supply is a motor starter power module. When the supply module cannot feed this
        /// article, the article stays in the list but disabled, so the method still returns true.
        /// </summary>
        private static bool CheckArticleVoltage(CatalogItem catalogItem, IList<string> catalogItemArticleGroups, LoadGroupModule loadGroup, IProductService productService)
        {
            if(!(catalogItemArticleGroups.Contains("ElectronicModule") || catalogItemArticleGroups.Contains("FunctionModule") || catalogItemArticleGroups.Contains("IoLinkMaster")))
            {
                return true;
            }

            if(null == loadGroup)
            {
                return false;
            }

            Module powerModule = loadGroup.ModuleWithSupply;
            if(null == powerModule)
            {
                return false;
            }

            if(productService.IsMemberOfArticleGroup(powerModule.Mlfb, "PowermoduleMotorstarter"))
            {
                return false;
            }

            if(Et200SHelper.ModuleIsAllowedForPowerModule(catalogItem.Id, powerModule, productService))
            {
                return true;
            }
            catalogItem.IsEnabled = false;
            catalogItem.IsEnabledTextId = CatalogDisabledTextIdEt200SModuleNotForPowermodule;
            return true;
        }

        /// <summary>
        /// This is an iterator, so nothing below runs until the result is enumerated, and it runs
        /// again on each new enumeration. The predecessor module, its article groups, the interface
        /// module and both load groups are found once and shared by every item. Without a
        /// predecessor, the group list stays empty and both load groups are null.
        /// </summary>
        public IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
        {
            Slot predecessorSlot = SlotHelper.GetPredecessorSlot(solutionGraph, slot, true);
            Module predecessorModule = null;

            List<string> preccessorModuleArticleGroups = new List<string>();
            if(null != predecessorSlot)
            {
                predecessorModule = SlotHelper.GetModule(solutionGraph, predecessorSlot);
            }
            if(null != predecessorModule)
            {
                preccessorModuleArticleGroups = productService.GetArticleGroupNames(predecessorModule.Mlfb).ToList();
            }

            Module interfaceModule = Et200SHelper.GetInterfacemodule(device, solutionGraph);
            LoadGroupModule electronicLoadGroup = GetElectronicGetLoadGroup(device, predecessorModule, productService, solutionGraph);
            LoadGroupModule motorstarterLoadGroup = GetMotorstarterLoadGroup(device, predecessorModule, productService, solutionGraph);

            // Each item is either yielded unchanged, skipped with continue, or reaches the yield
            // at the end of the loop.
            foreach(CatalogItem item in catalogList)
            {
                // Items in the accessories folder, or directly under it, are yielded without any
                // check. This also passes item.ParentCatalogItem, which may be a root item.
                if(CatalogFilterHelper.CheckCatalogItemsForId(item, Accessories)
                    || CatalogFilterHelper.CheckCatalogItemsForId(item.ParentCatalogItem, Accessories))
                {
                    yield return item;
                    continue;
                }

                if(item.IsArticle)
                {
                    List<string> catalogItemArticleGroups = productService.GetArticleGroupNames(item.Id).ToList();
                    // Articles of type "A" skip every article check.
                    if(productService.GetArticleType(item.Mlfb) == "A" )
                    {
                        yield return item;
                        continue;
                    }

                    // The checks are combined with ||, so temperature and environment are only
                    // evaluated once CheckArticleIsAllowed has passed.
                    if(!CheckArticleIsAllowed(device, item, catalogItemArticleGroups, electronicLoadGroup, motorstarterLoadGroup, interfaceModule, productService)
                        || !FilterHelperSiplus.CheckArticleTemperature(device, item, productService)
                        || !FilterHelperSiplus.CheckArticleEnvironment(device, item, productService))
                    {
                        continue;
                    }

                }
                else
                {
                    // A folder must first be allowed by its own rules. It must then keep at least
                    // one child that passes the temperature check, and at least one child that
                    // passes the environment check. These two child tests are separate and need
                    // not be met by the same child.
                    if(!CheckFolderIsAllowed(device, slot, item, interfaceModule, predecessorModule, preccessorModuleArticleGroups, electronicLoadGroup, motorstarterLoadGroup, productService, solutionGraph))
                    {
                        continue;
                    }

                    if(!CatalogFilterHelper.HasCatalogFolderValidChildren(item, device, solutionGraph, slot, productService, childItem => FilterHelperSiplus.CheckArticleTemperature(device, childItem, productService)))
                    {
                        continue;
                    }
                    if(!CatalogFilterHelper.HasCatalogFolderValidChildren(item, device, solutionGraph, slot, productService, childItem => FilterHelperSiplus.CheckArticleEnvironment(device, childItem, productService)))
                    {
                        continue;
                    }
                }

                yield return item;
            }
        }

        /// <summary>
        /// Rebuilds all ET 200S load groups and returns the first one whose modules include the
        /// predecessor module. It returns null when there is no predecessor or no group contains
        /// it.
        /// </summary>
        private static LoadGroupModule GetElectronicGetLoadGroup(Device device, Module predecessorModule, IProductService productService, ISolutionGraph solutionGraph)
        {
            if(null == predecessorModule)
            {
                return null;
            }
            return CalculationServiceEt200S.GetLoadGroups(device, solutionGraph, productService).FirstOrDefault(l => l.Modules.Contains(predecessorModule));
        }
        /// <summary>
        /// Does the same as the method above, but over the motor starter load groups.
        /// </summary>
        private static LoadGroupModule GetMotorstarterLoadGroup(Device device, Module predecessorModule, IProductService productService, ISolutionGraph solutionGraph)
        {
            if(null == predecessorModule)
            {
                return null;
            }

            return Et200SHelper.GetLoadGroupsMotorStarter(device, solutionGraph, productService).FirstOrDefault(l => l.Modules.Contains(predecessorModule));
        }
        /// <summary>
        /// Each of these two calls rebuilds the load groups, even though GetFilterItems has already
        /// computed the same groups.
        /// </summary>
        private static bool IsInElectronicLoadGroup(Device device, Module predecessorModule, IProductService productService, ISolutionGraph solutionGraph)
        {
            return null != GetElectronicGetLoadGroup(device, predecessorModule, productService, solutionGraph);
        }

        private static bool IsInMotorstarterLoadGroup(Device device, Module predecessorModule, IProductService productService, ISolutionGraph solutionGraph)
        {
            return null != GetMotorstarterLoadGroup(device, predecessorModule, productService, solutionGraph);
        }

        /// <summary>
        /// Tests the folder families in turn and stops at the first family check that returns true.
        /// Permissions can only reject. The later Id comparisons read
        /// catalogItem.ParentCatalogItem.Id, so a folder that reaches them needs a parent item.
        /// Folder ids that match none of the rules are rejected, apart from SIPLUS.
        /// </summary>
        private bool CheckFolderIsAllowed(Device device, Slot slot, CatalogItem catalogItem, Module interfaceModule, Module predecessorModule, IList<string> predecessorModuleArticleGroups, LoadGroupModule electronicLoadGroup, LoadGroupModule motorstarterLoadGroup, IProductService productService, ISolutionGraph solutionGraph)
        {
            if(!CheckFolderIsAllowedPermissions(device, catalogItem))
            {
                return false;
            }

            if(CheckFolderIsAllowedInterfacemodules(device, slot, catalogItem, interfaceModule, electronicLoadGroup, motorstarterLoadGroup, productService, solutionGraph))
            {
                return true;
            }

            if(CheckFolderIsAllowedPowermodules(device, slot, catalogItem, predecessorModuleArticleGroups))
            {
                return true;
            }

            if(CheckFolderIsAllowedElectronicmodules(device, slot, catalogItem, interfaceModule, predecessorModule, predecessorModuleArticleGroups, electronicLoadGroup, motorstarterLoadGroup, productService, solutionGraph))
            {
                return true;
            }

            // A motor starter folder follows a motor starter power module, or any module already
            // in a motor starter load group. It never follows a module that needs a distance
            // module.
            if(MotorStarter == catalogItem.Id
                || MotorStarter == catalogItem.ParentCatalogItem.Id)
            {
                if(predecessorModuleArticleGroups.Contains("NeedsDistancemodule"))
                {
                    return false;
                }

                if(predecessorModuleArticleGroups.Contains("PowermoduleMotorstarter"))
                {
                    return true;
                }

                if(IsInMotorstarterLoadGroup(device, predecessorModule, productService, solutionGraph))
                {
                    return true;
                }

                return false;
            }

            // A distance module is only offered directly after a motor starter.
            if(DistanceModule == catalogItem.Id)
            {
                if(predecessorModuleArticleGroups.Contains(MotorStarter))
                {
                    return true;
                }
                return false;
            }

            if(BrakeControlModule == catalogItem.Id)
            {
                if(predecessorModuleArticleGroups.Contains("NeedsDistancemodule"))
                {
                    return false;
                }

                if(predecessorModuleArticleGroups.Contains(MotorStarter))
                {
                    return true;
                }
                return false;
            }

            // The DP master interface folder needs a CPU predecessor that is not also in the
            // Interfacmodule151Fo group.
            if(DpMasterInterface == catalogItem.Id)
            {
                if(predecessorModuleArticleGroups.Contains("Cpu")
                    && !predecessorModuleArticleGroups.Contains("Interfacmodule151Fo"))
                {
                    return true;
                }

                return false;
            }

            if("SIPLUS" == catalogItem.Id)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Covers the ElectronicModules folder and its subfolders, plus the CommunicationModules
        /// folder. The folder needs at least one child that passes CheckArticleIsAllowed. Its
        /// predecessor must also be an electronic power module, an interface module with a CPU, a
        /// member of an electronic load group, or a compact PROFIBUS interface module. Example: if
        /// the predecessor's groups include PowermoduleElectronic and one child passes, the result
        /// is true. If the predecessor has no groups and no load group holds it, the result is
        /// false.
        /// </summary>
        private bool CheckFolderIsAllowedElectronicmodules(Device device, Slot slot, CatalogItem catalogItem, Module interfaceModule, Module predecessorModule, IList<string> predecessorModuleArticleGroups, LoadGroupModule electronicLoadGroup, LoadGroupModule motorstarterLoadGroup, IProductService productService, ISolutionGraph solutionGraph)
        {
            if(ElectronicModules == catalogItem.Id
                || ElectronicModules == catalogItem.ParentCatalogItem.Id
                || CommunicationModules == catalogItem.Id)
            {
                if(!CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService, childItem => CheckArticleIsAllowed(device, childItem, productService.GetArticleGroupNames(childItem.Id).ToList(), electronicLoadGroup, motorstarterLoadGroup, interfaceModule, productService)))
                {
                    return false;
                }

                if(predecessorModuleArticleGroups.Contains("PowermoduleElectronic"))
                {
                    return true;
                }

                if(predecessorModuleArticleGroups.Contains("Interfacemodule")
                    && predecessorModuleArticleGroups.Contains("Cpu"))
                {
                    return true;
                }

                if(IsInElectronicLoadGroup(device, predecessorModule, productService, solutionGraph))
                {
                    return true;
                }

                if(predecessorModuleArticleGroups.Contains("InterfacemoduleCompact")
                    && predecessorModuleArticleGroups.Contains(Profibus))
                {
                    return true;
                }

                return false;
            }
            return false;
        }

        /// <summary>
        /// Interface, CPU, PROFIBUS and PROFINET folders are only offered at rack position 0. With
        /// Failsafe set to "Standard", they are shown without checking their children. Otherwise at
        /// least one child article has to pass CheckArticleIsAllowed.
        /// </summary>
        private bool CheckFolderIsAllowedInterfacemodules(Device device, Slot slot, CatalogItem catalogItem, Module interfaceModule, LoadGroupModule electronicLoadGroup, LoadGroupModule motorstarterLoadGroup, IProductService productService, ISolutionGraph solutionGraph)
        {
            if(Interfacemodules == catalogItem.Id
                || Interfacemodules == catalogItem.ParentCatalogItem.Id
                || CpuModules == catalogItem.Id
                || CpuModules == catalogItem.ParentCatalogItem.Id
                || Profibus == catalogItem.ParentCatalogItem.Id
                || Profinet == catalogItem.ParentCatalogItem.Id)
            {
                if(slot.SlotPositionInRack == 0)
                {
                    if("Standard" == device.Properties.GetKeyValue("Failsafe") as string)
                    {
                        return true;
                    }

                    return CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService, item => CheckArticleIsAllowed(device, item, productService.GetArticleGroupNames(item.Id).ToList(), electronicLoadGroup, motorstarterLoadGroup, interfaceModule, productService));
                }
            }
            return false;
        }

        /// <summary>
        /// Power module folders are never offered at rack position 0. After a module that needs a
        /// distance module, they are refused. They are accepted after an interface module, after a
        /// DP master interface, or after anything that is not a power module, including an empty
        /// predecessor list. After another power module, they are accepted only when that module is
        /// a PM-E F pm.
        /// </summary>
        private static bool CheckFolderIsAllowedPowermodules(Device device, Slot slot, CatalogItem catalogItem, IList<string> predecessorModuleArticleGroups)
        {
            if(PowerModule == catalogItem.Id
                || PowerModule == catalogItem.ParentCatalogItem.Id
                || ForElectronicModules == catalogItem.ParentCatalogItem.Id
                || ForFailsafeShutDownStandardModules == catalogItem.ParentCatalogItem.Id)
            {
                if(slot.SlotPositionInRack == 0)
                {
                    return false;
                }

                // This applies only when the folder itself is the failsafe shutdown folder. It
                // requires FailsafeType to be ProfiSafe or ProfiSafeAndSolutionLocal.
                if(ForFailsafeShutDownStandardModules == catalogItem.Id
                    && "ProfiSafe" != device.Properties.GetKeyValue("FailsafeType") as string
                    && "ProfiSafeAndSolutionLocal" != device.Properties.GetKeyValue("FailsafeType") as string)
                {
                    return false;
                }

                if(predecessorModuleArticleGroups.Contains("NeedsDistancemodule"))
                {
                    return false;
                }

                if(predecessorModuleArticleGroups.Contains("Interfacemodule"))
                {
                    return true;
                }

                if(predecessorModuleArticleGroups.Contains(DpMasterInterface))
                {
                    return true;
                }

                if(!predecessorModuleArticleGroups.Contains("Powermodule"))
                {
                    return true;
                }

                if(predecessorModuleArticleGroups.Contains("PowermodulePmeFpm"))
                {
                    return true;
                }

                return false;
            }
            return false;
        }

        /// <summary>
        /// Works like the ConfigurationControl article check, but at folder level. When the
        /// property is "True", the CPU, DeviceNet and EthernetIp folders are hidden. Every other
        /// folder passes this step.
        /// </summary>
        private static bool CheckFolderIsAllowedPermissions(Device device, CatalogItem catalogItem)
        {
            string configurationControl = device.Properties.GetKeyValue("ConfigurationControl") as string;
            if(configurationControl != bool.TrueString)
            {
                return true;
            }
            if(CpuModules == catalogItem.Id
                || DeviceNet == catalogItem.Id
                || EthernetIp == catalogItem.Id)
            {
                return false;
            }
            return true;
        }
    }
}
