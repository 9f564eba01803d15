/*
 * Decides which catalog entries can be offered for a slot of an ET 200M rack. GetFilterItems walks
 * the catalog list and keeps accessory and spare-part entries, articles accepted by
 * IsArticleAllowed, and folders that contain at least one such article. IsArticleAllowed always
 * runs three checks: placement in the slot, failsafe grouping and environment. The placement check
 * depends on which rack positions are interface slots, which comes from the device's redundant
 * power supply and redundant interface module properties. Its temperature checks go to the Siplus
 * helper when the device properties are within its limits, and to FilterHelperS7 otherwise.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using static Cyravex.Business.SelectionTool.Model.Mlfbs.Et200M;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Filters.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
    /// <summary>
    /// Stateless filter; every helper is static and reads only the device, slot, graph and product
    /// service passed in.
    /// </summary>
    internal class CatalogFilterEt200M : ICatalogFilter
    {
        /// <summary>
        /// Catalog id checked on an entry or its direct parent; matching entries bypass every
        /// article check.
        /// </summary>
        private const string Accessories = "Zubehör";
        private const string SparePart = "Ersatzteile";
        /// <summary>
        /// Slot name of the power supply slot, which accepts only articles in the PowerSupply
        /// group.
        /// </summary>
        private const string PsSlot = "PS";
        /// <summary>
        /// Text id set on an item that the failsafe check disables.
        /// </summary>
        private const string CatalogDisabledTextIdEt200MFailsafe = "CatalogDisabled.ET_200M.FailsafeModules";

        /// <summary>
        /// Always returns true, so it never removes an item; it can only mark the item disabled
        /// with a text id. Example: a StandardAndFailsafe device and an article in Interfacemodule
        /// and ImStandard fails all four early returns and ends up disabled.
        /// </summary>
        private static bool CheckArticleFailsafe(Device device, CatalogItem catalogItem, IProductService productService)
        {
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (productService == null)
            {
                throw new ArgumentNullException(nameof(productService));
            }

            if (null == catalogItem)
            {
                throw new ArgumentNullException(nameof(catalogItem));
            }

            // A missing or empty Failsafe property counts as "Standard".
            var failsafe = device.GetProperty("Failsafe")?.ToString();
            if (string.IsNullOrEmpty(failsafe))
            {
                failsafe = "Standard";
            }

            // Materialised once because the list is searched up to six times below.
            var articleGroups = productService.GetArticleGroupNames(catalogItem.Mlfb).ToList();
            if (failsafe == "StandardAndFailsafe" && !articleGroups.Contains("Interfacemodule"))
            {
                return true;
            }

            if (articleGroups.Contains("Interfacemodule") && !articleGroups.Contains("ImStandard"))
            {
                return true;
            }

            // Articles that are neither interface nor electronic modules stay enabled whatever the
            // failsafe setting.
            if (!articleGroups.Contains("Interfacemodule") && !articleGroups.Contains("ElectronicModule"))
            {
                return true;
            }

            // On a Standard device only articles in the Failsafe group reach the disabling step
            // below.
            if (failsafe == "Standard" && !articleGroups.Contains("Failsafe"))
            {
                return true;
            }

            // The item is still returned, so it stays listed but marked as not enabled.
            catalogItem.IsEnabled = false;
            catalogItem.IsEnabledTextId = CatalogDisabledTextIdEt200MFailsafe;

            return true;
        }

        private static bool CheckArticleTemperature(
            Device device,
            CatalogItem catalogItem,
            IProductService productService)
        {
            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (productService == null)
            {
                throw new ArgumentNullException(nameof(productService));
            }

            if (null == catalogItem)
            {
                throw new ArgumentNullException(nameof(catalogItem));
            }

            // The limits are converted to Int32 below before being passed on.
            var min = device.Properties.GetKeyValue("TemperatureMin");
            var max = device.Properties.GetKeyValue("TemperatureMax");
            var installationType = device.Properties.GetKeyValue("InstallationPosition") as string;
            // True only when InstallationPosition equals "vertical"; this flag is passed on as the
            // positional argument.
            var horizontal = (!string.IsNullOrEmpty(installationType) && installationType == "vertical");

            return FilterHelperS7.CheckArticleTemperature(
                catalogItem.Mlfb,
                Convert.ToInt32(min),
                Convert.ToInt32(max),
                horizontal,
                productService,
                device);
        }

        /// <summary>
        /// Get all CatalogItems.
        /// </summary>
        /// <param name="slot">The current slot.</param>
        /// <param name="device">The current device.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="catalogList">The complete CatalogList.</param>
        /// <param name="parentCatalogItem">Current parent CatalogItem of the catalogList.</param>
        /// <param name="productService">The Product Service.</param>
        /// <returns>All validate CatalogItems.</returns>
        public IEnumerable<CatalogItem> GetFilterItems(
            Slot slot,
            Device device,
            ISolutionGraph solutionGraph,
            CatalogItem parentCatalogItem,
            IEnumerable<CatalogItem> catalogList,
            IProductService productService)
        {
            // Keeps the order of catalogList; nothing is sorted or deduplicated.
            var catalogItems = new List<CatalogItem>();
            foreach (var item in catalogList)
            {
                // Entries under an accessory or spare-part node are added without slot, failsafe
                // or environment checks.
                if (CatalogFilterHelper.CheckCatalogItemsForId(item, Accessories)
                    || CatalogFilterHelper.CheckCatalogItemsForId(item.ParentCatalogItem, Accessories)
                    || CatalogFilterHelper.CheckCatalogItemsForId(item, SparePart)
                    || CatalogFilterHelper.CheckCatalogItemsForId(item.ParentCatalogItem, SparePart))
                {
                    catalogItems.Add(item);
                }
                else if (item.IsArticle)
                {
                    if (!IsArticleAllowed(slot, device, solutionGraph, productService, item))
                    {
                        continue;
                    }

                    catalogItems.Add(item);
                }
                else if (CatalogFilterHelper.HasCatalogFolderValidChildren(
                    item,
                    device,
                    solutionGraph,
                    slot,
                    productService,
                    currentItem => IsArticleAllowed(slot, device, solutionGraph, productService, currentItem)))
                {
                    // A folder is kept when the helper finds a valid child using the same
                    // IsArticleAllowed check as single articles. Evaluating that check can disable
                    // child items through the failsafe check.
                    catalogItems.Add(item);
                }
            }

            return catalogItems;
        }

        /// <summary>
        /// All three checks are stored before they are combined, so each one runs every time.
        /// CheckArticleFailsafe can therefore mark an item disabled even when the slot check
        /// rejects it.
        /// </summary>
        private static bool IsArticleAllowed(Slot slot, Device device, ISolutionGraph solutionGraph, IProductService productService, CatalogItem item)
        {
            var articleCheckInSlot = CheckArticleIsAllowedInSlot(
                device,
                slot,
                item,
                productService,
                solutionGraph);

            var failsafeCheck = CheckArticleFailsafe(device, item, productService);

            var environmentCheck = FilterHelperSiplus.CheckArticleEnvironment(device, item, productService);

            return articleCheckInSlot && failsafeCheck && environmentCheck;
        }

        /// <summary>
        /// The power supply slot, the interface slots and all other slots each have their own
        /// rules. Every accepted article must also pass the temperature check.
        /// </summary>
        private static bool CheckArticleIsAllowedInSlot(Device device, Slot slot, CatalogItem catalogItem, IProductService productService, ISolutionGraph solutionGraph)
        {
            var hasBackplane = GraphPropertiesHelper.GetBooleanPropery(device, "ActiveBackplaneBus");
            // True only for the exact string "StandardAndFailsafe"; a non-string value counts as
            // not failsafe.
            var isFailsafe = device.Properties.GetKeyValue("Failsafe") as string == "StandardAndFailsafe";
            if (slot.Name == PsSlot)
            {
                return productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "PowerSupply") && CheckArticleTemperatureWithSiplus(device, catalogItem, productService);
            }

            // Compared with true.ToString(), which is "True", so the stored string must match that
            // exact casing.
            var isRedundant = device.Properties.GetKeyValue("RedundantInterfacemodule") as string == true.ToString();
            // In an interface slot the checks below can all apply together. Example: a redundant
            // failsafe device needs an interface module in Redundant that is not in ImStandard and
            // passes temperature.
            if (IsInterfaceSlot(device, slot, isRedundant))
            {
                if (isRedundant)
                {
                    var isRedundantIm = productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "Redundant");
                    if (!IsImAndHasTemperature(device, catalogItem, productService) || !isRedundantIm)
                    {
                        return false;
                    }
                }

                // A non-redundant rack rejects RedundantBundle articles.
                if (!isRedundant && productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "RedundantBundle"))
                {
                    return false;
                }

                if (isFailsafe)
                {
                    var isStandardIm = productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "ImStandard");
                    if (!IsImAndHasTemperature(device, catalogItem, productService) || isStandardIm)
                    {
                        return false;
                    }
                }

                // Repeats the RedundantBundle rejection. It also enforces that the article is an
                // interface module that passes temperature, which the earlier check did not.
                if (!isRedundant && !isFailsafe)
                {
                    var isRedundantBundle = productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "RedundantBundle");
                    if (!IsImAndHasTemperature(device, catalogItem, productService) || isRedundantBundle)
                    {
                        return false;
                    }
                }

                return true;
            }

            // With an active backplane bus, a separator module is rejected after a bus unit that
            // holds two 40 mm modules. A separator module is an article of width 80 or an article
            // in the SeparatorModule group.
            if (hasBackplane)
            {
                var isSeparatorModule = productService.GetArticlePropertyValue(catalogItem.Mlfb, "Width").NumberValueIsEqual(80)
                    || productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "SeparatorModule");
                if (isSeparatorModule)
                {
                    // Position 0 has no predecessor, so the neighbour rule is skipped there.
                    if (slot.SlotPositionInRack > 0)
                    {
                        var slotBefore = SlotHelper.GetPredecessorSlot(solutionGraph, slot, false);
                        // The first article in the preceding slot that is in the BusModule group
                        // is taken; a missing slot or article leaves the rule unmet.
                        var articleAtSlotBefore = null == slotBefore ? null : SlotHelper.GetArticles(solutionGraph, slotBefore, false, false).FirstOrDefault(a =>
                            productService.IsMemberOfArticleGroup(a.Mlfb, "BusModule"));
                        if (null != articleAtSlotBefore && ActivBusModules.GetBusUnitsForTwo40MmModules.Contains(articleAtSlotBefore.Mlfb))
                        {
                            return false;
                        }
                    }
                }
            }

            // Outside the power supply and interface slots, power supplies and interface modules
            // are always rejected.
            return !productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "PowerSupply") &&
                !productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "Interfacemodule") &&
                CheckArticleTemperatureWithSiplus(device, catalogItem, productService);
        }

        /// <summary>
        /// False for any article that is not in the Interfacemodule group, before temperature is
        /// checked.
        /// </summary>
        private static bool IsImAndHasTemperature(Device device, CatalogItem catalogItem, IProductService productService)
        {
            if (!productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "Interfacemodule"))
            {
                return false;
            }

            return CheckArticleTemperatureWithSiplus(device, catalogItem, productService);
        }

        /// <summary>
        /// The Siplus temperature check is used when the device properties are within the Siplus
        /// limits; otherwise the local range check is used.
        /// </summary>
        private static bool CheckArticleTemperatureWithSiplus(
            Device device,
            CatalogItem catalogItem,
            IProductService productService)
        {
            return FilterHelperSiplus.CheckDevicePropertiesOnTermsOfLimits(productService, catalogItem, device)
                ? FilterHelperSiplus.CheckArticleTemperature(device, catalogItem, productService)
                : CheckArticleTemperature(device, catalogItem, productService);
        }

        /// <summary>
        /// A redundant power supply shifts the interface slots up by one, and a redundant interface
        /// module adds a second one. The result is position 1, or 1 and 2 without a redundant power
        /// supply, and position 2, or 2 and 3, with one.
        /// </summary>
        private static bool IsInterfaceSlot(Device device, Slot slot, bool isRedundant)
        {
            var isRedundantPs = device.Properties.GetKeyValue("RedundantPowerSupply") as string == true.ToString();

            if (!isRedundantPs && slot.SlotPositionInRack == 1)
            {
                return true;
            }

            if (isRedundantPs && slot.SlotPositionInRack == 2)
            {
                return true;
            }

            // The non-short-circuit & gives the same result as && here because both operands are
            // plain booleans.
            if (!isRedundantPs & isRedundant)
            {
                if (slot.SlotPositionInRack == 1 || slot.SlotPositionInRack == 2)
                {
                    return true;
                }
            }

            if (isRedundantPs & isRedundant)
            {
                if (slot.SlotPositionInRack == 2 || slot.SlotPositionInRack == 3)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
