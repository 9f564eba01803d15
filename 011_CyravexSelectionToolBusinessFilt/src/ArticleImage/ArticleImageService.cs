/*
 * Chooses the image-customization entries for the module in a slot, as tuples returned by the
 * product service's GetArticleImageCustomizeProperties. The public method validates its arguments
 * and resolves the module. It then dispatches on the device type id to one of three private
 * per-family routines, and other device types use the module's own entries. The family routines
 * often take the entries of the first accessory of the module in a given article group instead of
 * the module's. The ET200_PRO routine can also append an extra fixed item entry. Null is returned
 * when the slot holds no module or when a required accessory is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.ArticleImage
{
    /// <summary>
    /// Holds no state; every input is passed per call, so one instance serves any device.
    /// </summary>
    public class ArticleImageService : IArticleImageService
    {
        /// <summary>
        ///     Creates a potential distribution of positions for a module.
        ///     A distribution works by referencing a ProductCustomizeId (referencing an entry in a ".cld" file)
        ///     and a position within this images ('Base Object').
        /// </summary>
        /// <param name="slot">the slot for which the distribution should be created</param>
        /// <param name="device">the device to which the slot belongs</param>
        /// <param name="solutionGraph">the solutionGraph to which the slot and device belong</param>
        /// <param name="productService">product service allows to interact with the Cyravex catalog</param>
        /// <returns>List of tuple of the following content: (ProductCustomizeId, Item, empty String)</returns>        
        public IEnumerable<Tuple<string, string, string>> GetPotentialDistributionOnSlot(Slot slot, Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == slot)
                throw new ArgumentNullException("slot");
            if (null == device)
                throw new ArgumentNullException("device");
            if (solutionGraph == null)
                throw new ArgumentNullException("solutionGraph");
            if (productService == null)
                throw new ArgumentNullException("productService");

            // An empty slot yields null rather than an empty sequence, so callers must check for
            // null.
            var module = solutionGraph.GetModule(slot);
            if (null == module)
                return null;

            // The switch compares exact, case-sensitive ids. For example, "ET200_SP" goes to the
            // SP routine, while "ET200SP" falls through to the default.
            switch (device.DeviceTypeId)
            {
                case "ET200_PRO":
                    return GetPotentialDistributionOnSlotEt200Pro(slot, solutionGraph, productService);

                case "ET200_SP":
                    return GetPotentialDistributionOnSlotEt200Sp(slot, solutionGraph, productService);
                
                case "ET200_S":
                    return GetPotentialDistributionOnSlotEt200S(slot, solutionGraph, productService);
            }

            // Default Behavior
            return productService.GetArticleImageCustomizeProperties(module.Mlfb);
        }

        /// <summary>
        /// Interface, distance and DP master interface modules use their own entries. Any other
        /// module uses its first Terminalmodule accessory, or returns null when it has none.
        /// </summary>
        IEnumerable<Tuple<string, string, string>> GetPotentialDistributionOnSlotEt200S(Slot slot, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == slot)
                throw new ArgumentNullException("slot");
            if (solutionGraph == null)
                throw new ArgumentNullException("solutionGraph");
            if (productService == null)
                throw new ArgumentNullException("productService");

            var module = solutionGraph.GetModule(slot);
            if (null == module)
                return null;
            
            // The group names are materialized once, because they are searched up to three times.
            var articleGroups = productService.GetArticleGroupNames(module.Mlfb).ToList();
            if (articleGroups.Contains("Interfacemodule"))
                return productService.GetArticleImageCustomizeProperties(module.Mlfb);
            if (articleGroups.Contains("DistanceModule"))
                return productService.GetArticleImageCustomizeProperties(module.Mlfb);
            if (articleGroups.Contains("DpMasterInterface"))
                return productService.GetArticleImageCustomizeProperties(module.Mlfb);

            // Only the first matching accessory is used, even if several are attached.
            var terminalPlate =
                solutionGraph.GetAccessories(module)
                    .FirstOrDefault(
                        accessory => productService.IsMemberOfArticleGroup(accessory.Mlfb, "Terminalmodule"));
            if (null != terminalPlate)
                return productService.GetArticleImageCustomizeProperties(terminalPlate.Mlfb);

            return null;
        }

        /// <summary>
        /// Uses the first BaseUnit accessory of the module. When there is none, it falls back to
        /// the module's own entries instead of returning null.
        /// </summary>
        IEnumerable<Tuple<string, string, string>> GetPotentialDistributionOnSlotEt200Sp(Slot slot, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == slot)
                throw new ArgumentNullException("slot");
            if (solutionGraph == null)
                throw new ArgumentNullException("solutionGraph");
            if (productService == null)
                throw new ArgumentNullException("productService");

            var module = solutionGraph.GetModule(slot);
            if (null == module)
                return null;

            var lastTerminalPlate= solutionGraph.GetAccessories(module)
                    .FirstOrDefault(
                        accessory => productService.IsMemberOfArticleGroup(accessory.Mlfb, "BaseUnit"));

            if (null != lastTerminalPlate)
                return productService.GetArticleImageCustomizeProperties(lastTerminalPlate.Mlfb);

            return productService.GetArticleImageCustomizeProperties(module.Mlfb);
        }

        /// <summary>
        /// Group checks run in a fixed order and the first match wins. For example, a module in
        /// both Powermodule and ElectronicModule follows the Powermodule branch.
        /// </summary>
        IEnumerable<Tuple<string, string, string>> GetPotentialDistributionOnSlotEt200Pro(Slot slot, ISolutionGraph solutionGraph, IProductService productService)
        {
            if (null == slot)
                throw new ArgumentNullException("slot");
            if (solutionGraph == null)
                throw new ArgumentNullException("solutionGraph");
            if (productService == null)
                throw new ArgumentNullException("productService");

            var module = solutionGraph.GetModule(slot);
            if (null == module)
                return null;

            // This one fixed Mlfb bypasses every group check and uses the module's own entries.
            if ("6ES7143-4BF00-0AA0" == module.Mlfb)
            {
                return productService.GetArticleImageCustomizeProperties(module.Mlfb);
            }

            var articleGroupNames = productService.GetArticleGroupNames(module.Mlfb);

            if (articleGroupNames.Contains("ValveTerminal"))
            {
                return productService.GetArticleImageCustomizeProperties(module.Mlfb);
            }

            // Uses the first SupplyPlug or BridgePlug accessory, and returns null if the module
            // has neither.
            if (articleGroupNames.Contains("DisconnectionModule"))
            {
                var lastLastSupplyTerminalPlate =
                    solutionGraph.GetAccessories(module)
                        .FirstOrDefault(
                            accessory =>
                                productService.IsMemberOfArticleGroup(accessory.Mlfb,
                                    "SupplyPlug") ||
                                productService.IsMemberOfArticleGroup(accessory.Mlfb,
                                    "BridgePlug"));
                if (null != lastLastSupplyTerminalPlate)
                {
                    return productService.GetArticleImageCustomizeProperties(lastLastSupplyTerminalPlate.Mlfb);
                }
                return null;
            }

            // Uses the same plug lookup as the disconnection branch, then adds one fixed item to
            // the plug's entries.
            if (articleGroupNames.Contains("Module400V"))
            {
                var lastSupplyTerminalPlate = solutionGraph.GetAccessories(module)
                        .FirstOrDefault(
                            accessory =>
                                productService.IsMemberOfArticleGroup(accessory.Mlfb,
                                    "SupplyPlug") ||
                                productService.IsMemberOfArticleGroup(accessory.Mlfb,
                                    "BridgePlug")
                        );
                if (null != lastSupplyTerminalPlate)
                {
                    // ToList copies the entries into a new list, so the Add below does not touch
                    // the product service's sequence.
                    var customizedPart = productService.GetArticleImageCustomizeProperties(lastSupplyTerminalPlate.Mlfb).ToList();
                    // The appended tuple carries only the item name, with null in the first and
                    // third positions.
                    customizedPart.Add(new Tuple<string, string, string>(null, "Top_PowerClips_Block", null));
                    return customizedPart;
                }
                return null;
            }

            // The Powermodule, Fswitch and Interfacemodule branches behave alike: they return the
            // entries of the first Terminalmodule accessory, or null when none is attached.
            if (articleGroupNames.Contains("Powermodule"))
            {
                var terminalPlate =
                    solutionGraph.GetAccessories(module)
                        .FirstOrDefault(
                            accessory => productService.IsMemberOfArticleGroup(accessory.Mlfb,
                                "Terminalmodule"));
                if (null != terminalPlate)
                {
                    return productService.GetArticleImageCustomizeProperties(terminalPlate.Mlfb);
                }
                return null;
            }

            if (articleGroupNames.Contains("Fswitch"))
            {
                var terminalPlate = solutionGraph.GetAccessories(module)
                    .FirstOrDefault(
                        accessory => productService.IsMemberOfArticleGroup(accessory.Mlfb, "Terminalmodule"));
                if (null != terminalPlate)
                {
                    return productService.GetArticleImageCustomizeProperties(terminalPlate.Mlfb);
                }
                return null;
            }

            if (articleGroupNames.Contains("Interfacemodule"))
            {
                var terminalPlate = solutionGraph.GetAccessories(module)
                    .FirstOrDefault(
                        accessory => productService.IsMemberOfArticleGroup(accessory.Mlfb, "Terminalmodule"));
                if (null != terminalPlate)
                {
                    return productService.GetArticleImageCustomizeProperties(terminalPlate.Mlfb);
                }
                return null;
            }
            // Returns the terminal module's entries plus one appended connection item. For
            // example, a module also in DigitalOutput gets PD_Power_Connection_1, and any other
            // gets PD_Power_Connection_0. It returns null without a terminal module.
            if (articleGroupNames.Contains("ElectronicModule"))
            {
                var terminalPlate = solutionGraph.GetAccessories(module)
                    .FirstOrDefault(
                        accessory => productService.IsMemberOfArticleGroup(accessory.Mlfb, "Terminalmodule"));
                if (null != terminalPlate)
                {
                    var customizedPart = productService.GetArticleImageCustomizeProperties(terminalPlate.Mlfb).ToList();

                    if (articleGroupNames.Contains("DigitalOutput"))
                    {
                        customizedPart.Add(new Tuple<string, string, string>(null, "PD_Power_Connection_1", null));

                    }
                    else
                    {
                        customizedPart.Add(new Tuple<string, string, string>(null, "PD_Power_Connection_0", null));
                    }
                    return customizedPart;
                }
                return null;
            }

            // Default Behavior
            return productService.GetArticleImageCustomizeProperties(module.Mlfb);
        }
    }
}
