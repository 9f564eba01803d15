using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories.AccessoryType
{
    /// <summary>
    /// Plug set of an ET200pro 400 V module: a supply plug when the 400 V load group to its left cannot take
    /// the module, so it starts a new one, and a bridge plug when it joins that group.
    /// </summary>
    public class PlugsEt200Pro : IAccessoryTypeFilter
    {
        private readonly IProductService _productService;

        public PlugsEt200Pro(IProductService productService)
        {
            _productService = productService;
        }

        /// <summary>
        /// Null when the place of the module is unknown, else whether it needs a supply plug.
        /// </summary>
        private bool? NeedsSupplyPlug(string catalogMlfb, Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            if (device == null || slot == null || string.IsNullOrEmpty(catalogMlfb))
            {
                return null;
            }

            return CalculationServiceEt200Pro.CalculateLoadGroup400VIsFull(device, solutionGraph, slot, catalogMlfb, _productService);
        }

        #region Implementation of IAccessoryTypeFilter

        /// <summary>
        /// With a supply plug needed, the bridge plugs are hidden and a supply plug is selected; otherwise a
        /// bridge plug is selected.
        /// </summary>
        public void FilterItems(IProductDefinitionGraph accessoryTypeGraph, string catalogMlfb, IEnumerable<Group> accessoryGroups, Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            var needsSupplyPlug = NeedsSupplyPlug(catalogMlfb, device, slot, solutionGraph);
            if (!needsSupplyPlug.HasValue)
            {
                return;
            }

            if (needsSupplyPlug.Value)
            {
                AccessoryTypeHelper.SelectArticleOfArticleGroup(accessoryTypeGraph, accessoryGroups, _productService, "SupplyPlug", "BridgePlug");
            }
            else
            {
                AccessoryTypeHelper.SelectArticleOfArticleGroup(accessoryTypeGraph, accessoryGroups, _productService, "BridgePlug", null);
            }
        }

        public bool HasAccessoriesType(string catalogMlfb, Slot slot, ISolutionGraph solutionGraph)
        {
            return true;
        }

        /// <summary>
        /// Swaps the supply plug for the bridge plug, or the other way round, as the place of the module asks.
        /// </summary>
        public IEnumerable<string> MapAccesoryMlfbs(string catalogMlfb, IEnumerable<string> accessoryMlfbs, Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            var needsSupplyPlug = NeedsSupplyPlug(catalogMlfb, device, slot, solutionGraph);
            if (!needsSupplyPlug.HasValue)
            {
                return accessoryMlfbs;
            }

            var sourcePlug = needsSupplyPlug.Value ? Mlfbs.Et200Pro.Plug.BridgePlug : Mlfbs.Et200Pro.Plug.SupplyPlug;
            var targetPlug = needsSupplyPlug.Value ? Mlfbs.Et200Pro.Plug.SupplyPlug : Mlfbs.Et200Pro.Plug.BridgePlug;
            return accessoryMlfbs.Select(mlfb => mlfb == sourcePlug ? targetPlug : mlfb).ToList();
        }

        #endregion
    }
}
