/*
 * Filters the catalog tree offered for one slot of an ET 200SP station and marks items that stay
 * visible but must not be chosen. GetFilterItems walks the given catalog items in order.
 * Accessories pass straight through, temperature and environment rules drop articles, and the rack
 * type and slot position decide which chain of checks runs next. Most checks return true and only
 * set IsEnabled to false with a text id naming the reason, so such items stay in the list greyed
 * out; only checks returning false drop an item. Several checks walk up ParentCatalogItem to
 * decide by the folder an item sits in, and the motion filter runs last over the collected list.
 */
namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.SelectionTool.Business.Filters.Helper;
    using ServiceLocation;
    using Logging;

    internal class CatalogFilterEt200Sp : ICatalogFilter
    {
        /// <summary>
        /// Folder id whose items GetFilterItems adds before any other check; it is also one of the
        /// Folders accepted for slots after the first.
        /// </summary>
        private const string Accessories = "ET200_SP_Accessory";
        private const string CentralModules = "CentralModules";
        private const string OpenControllers = "OpenControllers";
        private const string Et200SpIm = "ET200_SP_IM";
        private const string Et200SpEm = "ET200_SP_EM";
        private const string Et200SpPowermodule = "PowerModule";
        private const string Et200SpReservemodule = "Reservemodul";
        private const string Et200SpCm = "ET200_SP_CM";
        private const string Et200SpBaseUnit = "ET200_SP_BU";
        private const string Et200SpTm = "Technology";
        private const string Et200Al = "ET200_AL";
        private const string Et200SpBusAdapterEt200Al = "BusAdapterEt200Al";
        private const string Et200SpCp = "Et200SpCp";
        /// <summary>
        /// Text ids written to CatalogItem.IsEnabledTextId when a check disables an item; each one
        /// names the reason shown for the greyed-out entry.
        /// </summary>
        private const string CatalogDisabledTextIdEt200SpBaseUnitCover20Mm = "CatalogDisabled.ET_200SP.BaseUnitCover20mm";
        private const string CatalogDisabledTextIdEt200SpFailsafe = "CatalogDisabled.ET_200SP.FailsafeModules";
        private const string CatalogDisabledTextIdEt200SpStandard = "CatalogDisabled.ET_200SP.StandardModules";
        private const string CatalogDisabledTextIdBaSendOnlyNextSupportedModules = "CatalogDisabled.ET_200SP.CatalogDisabledTextIdBaSendOnlyNextSupportedModules";
        private const string CatalogDisabledTextIdEnergyMeterNextIm = "CatalogDisabled.ET_200SP.EnergyMeterNextIm";
        private const string CatalogDisabledTextIdAiHartModule = "CatalogDisabled.ET_200SP.AiHartModuleNextCpu";
        private const string CatalogDisabledTextIdCpuNotSupported = "CatalogDisabled.ET_200SP.NoOrWrongCpu";
        private const string CatalogDisabledTextIdOnlyForCpu = "CatalogDisabled.ET_200SP.OnlyForCpu";
        private const string CatalogDisabledTextIdBaSendNotWithController = "CatalogDisabled.ET_200SP.BaSendNotWithController";
        private const string CatalogDisabledTextIdNotForCpu = "CatalogDisabled.ET_200SP.ModuleNotWithController";
        private const string CatalogDisabledTextIdOnlyWithTiaPortal = "CatalogDisabled.ET_200SP.OnlyWithTiaPortal";
        private const string CatalogDisabledTextIdOnlyWithSizerCpuMlfb = "CatalogDisabled.ET_200SP.OnlyWithSizerCpu";        
        private const string CatalogDisabledTextIdDefaultAsiMasterInPredecessorSlotIsRequired 
            = "CatalogDisabled.ET_200SP.DefaultAsiMasterInPredecessorSlotIsRequired";

        /// <summary>
        /// Folder ids under which an item may be offered for a slot after the first;
        /// CheckCatalogItemsForNextSlot matches an item and its ancestors against this sequence.
        /// CentralModules, OpenControllers and ET200_SP_IM are not in it, so those reach the list
        /// only through the first-slot rules.
        /// </summary>
        private static IEnumerable<string> Folders
        {
            get
            {
                yield return Accessories;
                yield return Et200SpEm;
                yield return Et200SpPowermodule;
                yield return Et200SpReservemodule;
                yield return Et200SpCm;
                yield return Et200SpBaseUnit;
                yield return Et200SpTm;
                yield return Et200SpBusAdapterEt200Al;
            }
        }

        /// <summary>
        /// Matches the device's failsafe mode against the article groups of the item. Every path
        /// that does not throw returns true, so this never drops an item; a mismatch only disables
        /// it and sets the reason text. Null arguments throw ArgumentNullException.
        /// </summary>
        private bool CheckArticleFailsafe(Device device, CatalogItem catalogItem, IProductService productService)
        {
            if (null == device)
            {
                throw new ArgumentNullException("device");
            }

            if (null == productService)
            {
                throw new ArgumentNullException("productService");
            }

            if (null == catalogItem)
            {
                throw new ArgumentNullException("catalogItem");
            }

            // A missing or empty Failsafe property counts as Standard mode.
            string failsafeMode = device.GetProperty("Failsafe")?.ToString();

            if (string.IsNullOrEmpty(failsafeMode))
            {
                failsafeMode = "Standard";
            }

            // Folders and other items without an order number are left unchanged.
            if (string.IsNullOrEmpty(catalogItem.Mlfb))
            {
                return true;
            }

            List<string> articleGroups = productService.GetArticleGroupNames(catalogItem.Mlfb).ToList();

            // In Standard mode an article outside the Failsafe group stays enabled, and so do a
            // failsafe CPU and a failsafe motor starter (the next two tests).
            if (failsafeMode == "Standard" && !articleGroups.Contains("Failsafe"))
            {
                return true;
            }

            if (failsafeMode == "Standard" && articleGroups.Contains("Failsafe") && articleGroups.Contains("Cpu"))
            {
                return true;
            }

            if (failsafeMode == "Standard" && articleGroups.Contains("Failsafe") && articleGroups.Contains("MotorStarter"))
            {
                return true;
            }

            // In StandardAndFailsafe mode interface modules stay enabled unless they are also a
            // CPU or in ImBasic, failsafe CPUs stay enabled, and every article that is neither an
            // interface module nor a CPU stays enabled.
            if (failsafeMode == "StandardAndFailsafe" && articleGroups.Contains("Interfacemodule") && !articleGroups.Contains("Cpu") && !articleGroups.Contains("ImBasic"))
            {
                return true;
            }

            if (failsafeMode == "StandardAndFailsafe" && articleGroups.Contains("Failsafe") && articleGroups.Contains("Cpu"))
            {
                return true;
            }

            if (failsafeMode == "StandardAndFailsafe" && !articleGroups.Contains("Interfacemodule") && !articleGroups.Contains("Cpu"))
            {
                return true;
            }

            // Because && binds tighter than ||, this branch takes any remaining item in the
            // ImBasic group whatever the mode, as well as non-failsafe CPUs in StandardAndFailsafe
            // mode; both get the standard-module reason.
            if (failsafeMode == "StandardAndFailsafe" && !articleGroups.Contains("Failsafe") && articleGroups.Contains("Cpu") || articleGroups.Contains("ImBasic"))
            {
                catalogItem.IsEnabled = false;
                catalogItem.IsEnabledTextId = CatalogDisabledTextIdEt200SpStandard;
                return true;
            }

            // Everything else is disabled with the failsafe reason. Example: mode Standard with
            // groups {Failsafe, DigitalInput} matches no earlier test and ends here. An
            // unrecognized mode value also ends here unless the item is in ImBasic.
            catalogItem.IsEnabled = false;
            catalogItem.IsEnabledTextId = CatalogDisabledTextIdEt200SpFailsafe;
            return true;
        }

        private static IEnumerable<string> CpSupportedCpus
        {
            get
            {
                yield return "6ES7510-1DJ01-0AB0";
                yield return "6ES7512-1DK01-0AB0";
                yield return "6ES7510-1SJ01-0AB0";
                yield return "6ES7512-1SK01-0AB0";
            }
        }

        /// <summary>
        /// Applies only to articles in the Et200SpCp group: once the rack holds any plugged module,
        /// the module in slot 0 must be a CPU that is not an open controller, otherwise the item is
        /// disabled with the no-or-wrong-CPU text. Every path that does not throw returns true.
        /// </summary>
        private bool CheckArticleCpuRequirement(
            Device device, CatalogItem catalogItem, IProductService productService, Rack rack, ISolutionGraph solutionGraph)
        {
            if (null == device)
            {
                throw new ArgumentNullException("device");
            }

            if (null == productService)
            {
                throw new ArgumentNullException("productService");
            }

            if (null == catalogItem)
            {
                throw new ArgumentNullException("catalogItem");
            }

            List<string> articleGroups = productService.GetArticleGroupNames(catalogItem.Mlfb).ToList();

            if (!articleGroups.Contains(Et200SpCp))
            {
                return true;
            }

            // An empty rack leaves the item enabled.
            if (!RackHelper.GetPluggedModules(solutionGraph, rack).ToList().Any())
            {
                return true;
            }

            // A rack with plugged modules but nothing in slot 0 yields a null module and falls
            // through to the disabling below.
            Module masterModule = solutionGraph.GetModule(solutionGraph.GetSlot(rack, 0));

            if (null != masterModule)
            {
                if (productService.IsMemberOfArticleGroup(masterModule.Mlfb, "Cpu") &&
                    !productService.IsMemberOfArticleGroup(masterModule.Mlfb, "OpenController"))
                {
                    return true;
                }
            }

            catalogItem.IsEnabled = false;
            catalogItem.IsEnabledTextId = CatalogDisabledTextIdCpuNotSupported;
            return true;
        }

        /// <summary>
        /// Checks the first item for AL.
        /// If the parent is AL the item is shown in the first slot.
        /// </summary>
        /// <param name="catalogItem">The current catalog item.</param>
        /// <returns>True if item shows; False if not.</returns>
        private bool CheckCatalogItemAlFirstSlot(CatalogItem catalogItem)
        {
            // A null item means the walk went past the root without meeting the ET200_AL folder.
            if (null == catalogItem)
            {
                return false;
            }

            if (catalogItem.Id == Et200Al)
            {
                return true;
            }

            // Recursing up the parent chain makes an article anywhere below the AL folder count as
            // AL.
            return CheckCatalogItemAlFirstSlot(catalogItem.ParentCatalogItem);
        }

        /// <summary>
        /// Disables only the one article whose order number is compared below, and only when the
        /// station already has a CPU plugged; every other item, and one without an order number,
        /// passes unchanged. A null item returns false, every other path true.
        /// </summary>
        public static bool CheckCatalogItemsForAiHartModule(CatalogItem catalogItem, Slot selectedSlot, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == catalogItem)
            {
                return false;
            }
            if (string.IsNullOrEmpty(catalogItem.Mlfb))
            {
                return true;
            }
            if (catalogItem.Mlfb == "6ES7134-6TD00-0CA1")
            {
                // Without a parent device the item is also disabled, since control falls through
                // to the disabling below.
                Device parentDevice = solutionGraph.GetParent<Device>(selectedSlot);
                if (null != parentDevice)
                {
                    if (!SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(parentDevice, new[] { "Cpu" }, solutionGraph, productService, true).ToList().Any())
                    {
                        return true;
                    }
                }

                catalogItem.IsEnabled = false;
                catalogItem.IsEnabledTextId = CatalogDisabledTextIdAiHartModule;
                return true;
            }

            return true;
        }

        /// <summary>
        /// Disables the one base unit cover whose Id equals the compared number when it is offered
        /// for the slot named "1". The match is against Id, not Mlfb; items without an Mlfb or
        /// offered for other slots are left as they are. Returns true for every non-null item.
        /// </summary>
        public static bool CheckCatalogItemsForBaseUnitCover20Mm(CatalogItem catalogItem, Slot selectedSlot, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == catalogItem)
            {
                return false;
            }

            if (string.IsNullOrEmpty(catalogItem.Mlfb))
            {
                return true;
            }

            if ("1" != selectedSlot.Name)
            {
                return true;
            }

            if ("6ES7133-6CV20-1AM0" == catalogItem.Id)
            {
                catalogItem.IsEnabled = false;
                catalogItem.IsEnabledTextId = CatalogDisabledTextIdEt200SpBaseUnitCover20Mm;
                return true;
            }

            return true;
        }

        /// <summary>
        /// For the slot named "1", keeps an energy meter article (group looked up by Id) enabled
        /// only when the parent device has plugged modules matching either the
        /// Interfacemodule/HighFeature or the Interfacemodule/Cpu group names. Otherwise, including
        /// when there is no parent device, it is disabled. Returns true for every non-null item.
        /// </summary>
        public static bool CheckCatalogItemsForEnergyMeter(CatalogItem catalogItem, Slot selectedSlot, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == catalogItem)
            {
                return false;
            }

            if (string.IsNullOrEmpty(catalogItem.Mlfb))
            {
                return true;
            }

            if ("1" != selectedSlot.Name)
            {
                return true;
            }

            if (productService.IsMemberOfArticleGroup(catalogItem.Id, "EnergyMeter"))
            {
                Device parentDevice = solutionGraph.GetParent<Device>(selectedSlot);
                if (null != parentDevice)
                {
                    if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(
                            parentDevice, new[] { "Interfacemodule", "HighFeature" }, solutionGraph, productService, true).ToList().Any())
                    {
                        return true;
                    }

                    if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(
                            parentDevice, new[] { "Interfacemodule", "Cpu" }, solutionGraph, productService, true).ToList().Any())
                    {
                        return true;
                    }
                }

                catalogItem.IsEnabled = false;
                catalogItem.IsEnabledTextId = CatalogDisabledTextIdEnergyMeterNextIm;
                return true;
            }

            return true;
        }

        /// <summary>
        /// Decides whether an item may be offered for slot 0 by walking up its parent chain until
        /// an ancestor qualifies; walking past the root returns false and drops the item. At each
        /// step it also runs the failsafe, engineering-system and sizer-CPU checks on the current
        /// item, which only disable, so an item can be marked even when a later step rejects it.
        /// </summary>
        private bool CheckCatalogItemsForFirstSlot(Device device, CatalogItem catalogItem, IProductService productService)
        {
            if (null == catalogItem)
            {
                return false;
            }

            if (!CheckArticleFailsafe(device, catalogItem, productService))
            {
                return false;
            }

            bool deviceHasLimits = FilterHelperSiplus.CheckDeviceForLimits(device);
            bool szenePremium = FilterHelperSiplus.IsStandardTemperatureDeviceProperties(productService, device);
            bool heightLimit = FilterHelperSiplus.HasHeightLimits(device);

            // Operators group as A || B || ((OpenControllers && !deviceHasLimits) && szenePremium
            // && !heightLimit). The IM and central-module folders accept unconditionally; the
            // open-controller folder needs a device without limits, standard temperature
            // properties and no height limit. Example: an article under OpenControllers on a
            // device with limits is not accepted here, and the walk moves upward.
            if ((catalogItem.Id == Et200SpIm) ||
                (catalogItem.Id == CentralModules) ||
                (catalogItem.Id == OpenControllers && !deviceHasLimits) && szenePremium && !heightLimit)
            {
                return true;
            }

            // The SIPLUS folder accepts its subtree when the device's SiplusCatalog property is
            // true.
            bool deviceAllowsSiplus = catalogItem.Id == "SIPLUS";
            bool productForScene = GraphPropertiesHelper.GetBooleanPropery(device, "SiplusCatalog");

            if (deviceAllowsSiplus && productForScene)
            {
                return true;
            }

            // Without that property, the SIPLUS folder rejects its subtree on a device with no
            // limits, standard temperature properties and no height limit; in other cases the walk
            // continues above it.
            if ((deviceAllowsSiplus && !deviceHasLimits) && szenePremium && !heightLimit)
            {
                return false;
            }

            if (catalogItem.IsArticle)
            {
                // The return value is ignored; only the disabling side effect on CPU articles
                // matters here.
                this.CheckForEngineeringSystem(catalogItem, device, productService);
            }
            
            // Articles failing the sizer-CPU check stay reachable but are disabled.
            if (catalogItem.IsArticle && !CatalogFilterHelper.CheckCatalogItemForSizerCpuMlfb(device, catalogItem, productService)) 
            {
                catalogItem.IsEnabled = false;
                catalogItem.IsEnabledTextId = CatalogDisabledTextIdOnlyWithSizerCpuMlfb;
            }

            // Continue with the parent. The checks above also run on each folder along the way,
            // where IsArticle skips the article-only ones.
            return this.CheckCatalogItemsForFirstSlot(device, catalogItem.ParentCatalogItem, productService);
        }

        /// <summary>
        /// True when the item or any ancestor is one of Folders; false when the walk runs past the
        /// root, which drops the item for slots after the first.
        /// </summary>
        private bool CheckCatalogItemsForNextSlot(CatalogItem catalogItem)
        {
            if (null == catalogItem)
            {
                return false;
            }

            if (Folders.Contains(catalogItem.Id))
            {
                return true;
            }

            return this.CheckCatalogItemsForNextSlot(catalogItem.ParentCatalogItem);
        }

        /// <summary>
        /// Identifies the catalog entry that opens the smart filter, matched by Id.
        /// </summary>
        public static bool CheckCatalogItemsForSmartFilter(CatalogItem catalogItem)
        {
            return "OpenSmartFilterCommand" == catalogItem.Id;
        }

        /// <summary>
        /// For BA-Send articles (group looked up by Id) applies two rules that only disable. The
        /// module in the predecessor slot must belong to one of the listed groups, and the device
        /// must not hold an open controller, ImBasic or ImHighSpeed module. When both fail, the
        /// second reason text overwrites the first. Always returns true.
        /// </summary>
        private bool CheckForBaSend(CatalogItem catalogItem, Device device, Slot slot, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (productService.IsMemberOfArticleGroup(catalogItem.Id, "BA-Send"))
            {
                Slot previousSlot = SlotHelper.GetPredecessorSlot(solutionGraph, slot, true);
                // A missing predecessor slot or an empty one leaves the first rule unapplied.
                if (null != previousSlot)
                {
                    Module previousModule = solutionGraph.GetModule(previousSlot);
                    if (null != previousModule)
                    {
                        List<string> tmpList = new List<string>
                                               {
                                                   "Interfacemodule",
                                                   Et200SpCp,
                                                   "Cpu",
                                                   "DpMasterInterface"
                                               };
                        // Example: a predecessor whose groups are {DigitalInput} shares nothing
                        // with the list and disables the item; one in Cpu passes.
                        if (!productService.GetArticleGroupNames(previousModule.Mlfb).Intersect(tmpList).Any())
                        {
                            catalogItem.IsEnabled = false;
                            catalogItem.IsEnabledTextId = CatalogDisabledTextIdBaSendOnlyNextSupportedModules;
                        }
                    }
                }

                if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "OpenController", solutionGraph, productService).Any()
                    || SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "ImBasic", solutionGraph, productService).Any()
                    || SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "ImHighSpeed", solutionGraph, productService).Any())
                {
                    catalogItem.IsEnabled = false;
                    catalogItem.IsEnabledTextId = CatalogDisabledTextIdBaSendNotWithController;
                }
            }

            return true;
        }

        /// <summary>
        /// Disables CPU articles (group looked up by Mlfb) when the device names an engineering
        /// integration other than none, NoChoice or IntegrationOverTiaPortalNativeOrHsp. A property
        /// value that is not a string reads as null through as and leaves the item enabled. Always
        /// returns true.
        /// </summary>
        private bool CheckForEngineeringSystem(CatalogItem catalogItem, Device device, IProductService productService)
        {
            if (productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "Cpu"))
            {
                string integrationToEngineeringSystem = device.GetProperty("IntegrationToEngineeringSystem") as string;
                if (!string.IsNullOrEmpty(integrationToEngineeringSystem) && integrationToEngineeringSystem != "NoChoice" &&
                    integrationToEngineeringSystem != "IntegrationOverTiaPortalNativeOrHsp")
                {
                    catalogItem.IsEnabled = false;
                    catalogItem.IsEnabledTextId = CatalogDisabledTextIdOnlyWithTiaPortal;
                }
            }

            return true;
        }

        /// <summary>
        /// DP master interface articles (group looked up by Id) stay enabled only when the device
        /// has a CPU plugged and the slot is at position 1 of its rack; otherwise they are disabled
        /// with the only-for-CPU text. Example: CPU plugged, item offered at position 2, so it is
        /// disabled. Always returns true.
        /// </summary>
        private bool CheckForOnlyCmDpMaster(
            CatalogItem catalogItem, Device device, Slot slot, ISolutionGraph solutionGraph, IProductService productService)
        {
            List<Module> cpuModulesOnDevice = new List<Module>(SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", solutionGraph, productService));
            if (cpuModulesOnDevice.Any())
            {
                if (productService.IsMemberOfArticleGroup(catalogItem.Id, "DpMasterInterface"))
                {
                    if (slot.SlotPositionInRack == 1)
                    {
                        return true;
                    }

                    catalogItem.IsEnabled = false;
                    catalogItem.IsEnabledTextId = CatalogDisabledTextIdOnlyForCpu;
                }
            }
            else if (productService.IsMemberOfArticleGroup(catalogItem.Id, "DpMasterInterface"))
            {
                catalogItem.IsEnabled = false;
                catalogItem.IsEnabledTextId = CatalogDisabledTextIdOnlyForCpu;
            }

            return true;
        }

        /// <summary>
        /// Gets the filter list.
        /// </summary>
        /// <param name="slot">The current slot.</param>
        /// <param name="device">The device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="parentCatalogItem">The current catalog item.</param>
        /// <param name="catalogList">The items in the catalog.</param>
        /// <param name="productService">The product service.</param>
        /// <returns>All items that have to be shown in the list.</returns>
        public IEnumerable<CatalogItem> GetFilterItems(
            Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
        {
            // Kept in catalog order; every item passing the checks is appended, including those
            // the checks merely disabled.
            List<CatalogItem> returnList = new List<CatalogItem>();

            //// Accessories (Fastening set) will be shown all the time, so add it to the return list at the beginning.
            foreach (CatalogItem catalogItem in catalogList)
            {
                // Matching items skip every other check, temperature and environment included.
                if (CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, Accessories))
                {
                    returnList.Add(catalogItem);
                    continue;
                }

                // Check the temperature
                if (catalogItem.IsArticle && !FilterHelperSiplus.CheckArticleTemperature(device, catalogItem, productService))
                {
                    // Failing the temperature rule drops the article outright rather than
                    // disabling it.
                    continue;
                }

                if (catalogItem.IsArticle && !FilterHelperSiplus.CheckArticleEnvironment(device, catalogItem, productService))
                {
                    continue;
                }

                // The rack is looked up again for every item; without a rack no non-accessory item
                // is returned.
                Rack rack = solutionGraph.GetRack(slot);
                if (null == rack)
                {
                    continue;
                }

                // In an extension rack only items under the ET200_AL folder are offered, and no
                // further check runs on them.
                if (rack.RackType == "Extension")
                {
                    if (this.CheckCatalogItemAlFirstSlot(catalogItem))
                    {
                        returnList.Add(catalogItem);
                    }
                }
                else if (!this.CheckCatalogItemAlFirstSlot(catalogItem))
                {
                    // In any other rack items under the AL folder are never offered; position 0
                    // uses the first-slot ancestor rules, other positions the chain below.
                    if (0 == slot.SlotPositionInRack)
                    {
                        if (!this.CheckCatalogItemsForFirstSlot(device, catalogItem, productService))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // Each step of this chain either drops the item with continue or leaves it
                        // greyed out through IsEnabled. Several helpers here always return true
                        // for a non-null item, so for them only the disabling counts.
                        try
                        {
                            #region PredecessorSlotIsEmpty

                            if (CatalogFilterHelper.PredecessorSlotIsEmpty(slot, solutionGraph))
                            {
                                // Only this item is skipped, so accessories later in the list are
                                // still added.
                                continue;
                            }

                            #endregion

                            #region CheckCatalogItemsForNextSlot

                            // Items outside the Folders subtrees are dropped for slots after the
                            // first.
                            if (!this.CheckCatalogItemsForNextSlot(catalogItem))
                            {
                                continue;
                            }

                            #endregion

                            #region CheckForOnlyCmDpMaster

                            if (catalogItem.IsArticle
                                && !this.CheckForOnlyCmDpMaster(catalogItem, device, slot, solutionGraph, productService))
                            {
                                continue;
                            }

                            #endregion

                            #region CheckCatalogItemsForAiHartModule

                            if (catalogItem.IsArticle
                                && !CheckCatalogItemsForAiHartModule(catalogItem, slot, solutionGraph, productService))
                            {
                                continue;
                            }
                            #endregion

                            #region CheckForBaSend

                            if (catalogItem.IsArticle
                                && !this.CheckForBaSend(catalogItem, device, slot, solutionGraph, productService))
                            {
                                continue;
                            }

                            #endregion

                            #region CheckForBaseUnitCover20Mm

                            if (catalogItem.IsArticle
                                && !CheckCatalogItemsForBaseUnitCover20Mm(catalogItem, slot, solutionGraph, productService))
                            {
                                continue;
                            }

                            #endregion

                            #region HasSiblingItems

                            // The smart filter entry is kept only when HasSiblingItems succeeds
                            // under a predicate combining the environment and temperature rules.
                            if (!catalogItem.IsArticle && CheckCatalogItemsForSmartFilter(catalogItem))
                            {
                                if (!CatalogFilterHelper.HasSiblingItems(
                                        catalogItem,
                                        device,
                                        productService,
                                        item => FilterHelperSiplus.CheckArticleEnvironment(device, item, productService) &&
                                                FilterHelperSiplus.CheckArticleTemperature(device, item, productService)))
                                {
                                    continue;
                                }
                            }

                            #endregion

                            #region CheckArticleFailsafe

                            // CheckArticleFailsafe returns true on every non-throwing path, so
                            // this step only disables.
                            if (catalogItem.IsArticle && !this.CheckArticleFailsafe(device, catalogItem, productService))
                            {
                                continue;
                            }

                            #endregion

                            #region HasCatalogFolderValidChildren

                            // Folders are filtered three times by HasCatalogFolderValidChildren
                            // with one rule as predicate each time: failsafe here, then
                            // environment, then temperature. The failsafe predicate never returns
                            // false but may disable child items as it runs.
                            if (!catalogItem.IsArticle)
                            {
                                if (!CatalogFilterHelper.HasCatalogFolderValidChildren(
                                        catalogItem,
                                        device,
                                        solutionGraph,
                                        slot,
                                        productService,
                                        item => this.CheckArticleFailsafe(device, item, productService)))
                                {
                                    continue;
                                }
                            }

                            #endregion

                            #region CheckArticleEnvironment

                            if (catalogItem.IsArticle
                                && !FilterHelperSiplus.CheckArticleEnvironment(device, catalogItem, productService))
                            {
                                continue;
                            }

                            #endregion

                            #region HasCatalogFolderValidChildren

                            if (!catalogItem.IsArticle)
                            {
                                if (
                                    !CatalogFilterHelper.HasCatalogFolderValidChildren(
                                        catalogItem,
                                        device,
                                        solutionGraph,
                                        slot,
                                        productService,
                                        item => FilterHelperSiplus.CheckArticleEnvironment(device, item, productService)))
                                {
                                    continue;
                                }
                            }

                            #endregion

                            #region CheckArticleTemperature

                            if (catalogItem.IsArticle
                                && !FilterHelperSiplus.CheckArticleTemperature(device, catalogItem, productService))
                            {
                                continue;
                            }

                            #endregion

                            #region CheckArticleCpuRequirement

                            // Checks CP articles against the module in slot 0 of this rack.
                            if (catalogItem.IsArticle
                                && !this.CheckArticleCpuRequirement(device, catalogItem, productService, rack, solutionGraph))
                            {
                                continue;
                            }

                            #endregion

                            #region HasCatalogFolderValidChildren

                            if (!catalogItem.IsArticle)
                            {
                                if (
                                    !CatalogFilterHelper.HasCatalogFolderValidChildren(
                                        catalogItem,
                                        device,
                                        solutionGraph,
                                        slot,
                                        productService,
                                        item => FilterHelperSiplus.CheckArticleTemperature(device, item, productService)))
                                {
                                    continue;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // An exception from any check is logged as a warning and break ends
                            // the whole loop. Items already collected are kept, later ones
                            // (accessories included) are not, and the motion filter still runs.
                            ServiceLocator.Current.GetInstance<ILogger>().Warning(e, e);
                            break;
                        }
                        #endregion
                    }

                    // Reached by items passing the slot-0 walk or the full chain; disabled items
                    // are added too.
                    returnList.Add(catalogItem);
                }
            }

            // The motion filter receives the whole list, accessories included, and its result
            // replaces it.
            returnList = FilterHelperMotion.ApplyMotionFiter(returnList, productService, solutionGraph, device);

            return returnList;
        }
    }
}
