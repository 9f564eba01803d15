using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories.AccessoryType
{
    /// <summary>
    /// Preselects cable accessories for ET200 AL modules if they are placed on the first position of an extension rack. 
    /// Otherwise maps the accessory mlfbs to their twice pre-assembled mlfbs where such a mapping exists.
    /// </summary>
    public class ModulesEt200Al : IAccessoryTypeFilter
    {
        public const string PowerCablesListOptionName = "PowerCables";
        public const string EtCablesListOptionName = "EtCables";

        private static bool IsModuleOnFirstAlSlot(Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            // Only devices of another type can count as first on an AL slot; a device typed
            // ET200_AL always takes the mapping path below.
            if(device.DeviceTypeId == "ET200_AL")
                return false;

            var rack = SlotHelper.GetRack(solutionGraph, slot);
            // The slot must be at position 0 of a rack whose type is Extension, and the rack must
            // be found at all.
            return rack != null && rack.RackType == "Extension" && slot.SlotPositionInRack == 0;
        }

        /// <summary>
        /// Preselects the option list value with the highest sorting in the specified option list.
        /// </summary>
        private void PreSelectAssembledOnceInList(IProductDefinitionGraph accessoryTypeGraph, string listOptionName)
        {
            var optionList = accessoryTypeGraph.GetInputElements<OptionList>().FirstOrDefault(ol => ol.Name == listOptionName);
            // A graph without this option list is left unchanged.
            if(optionList == null)
                return;

            // Highest Sorting wins. For values sorted 1, 2, 3, the one with 3 is selected. An
            // existing list with no values makes Last throw.
            var optionListValue = accessoryTypeGraph.GetOptionListValuesFromOption(optionList).OrderBy(olv => olv.Sorting).Last();
            AccessoryTypeHelper.SelectListValue(accessoryTypeGraph, optionList, optionListValue);
        }

        #region Implementation of IAccessoryTypeFilter

        /// <summary>
        /// Filters the specified items.
        /// </summary>
        /// <param name="catalogMlfb">The module mlfb.</param>
        /// <param name="device">The device.</param>
        public void FilterItems(IProductDefinitionGraph accessoryTypeGraph, string catalogMlfb, IEnumerable<Group> accessoryGroups,
                                Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            // The power list is selected before the network list; each call only touches its own
            // list.
            if(IsModuleOnFirstAlSlot(device, slot, solutionGraph))
            {
                PreSelectAssembledOnceInList(accessoryTypeGraph, PowerCablesListOptionName);
                PreSelectAssembledOnceInList(accessoryTypeGraph, EtCablesListOptionName);
            }
        }

        public IEnumerable<string> MapAccesoryMlfbs(string catalogMlfb, IEnumerable<string> accessoryMlfbs,
                                                    Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            // Null input becomes an empty list. Copying once also keeps the source from being
            // enumerated again below.
            var transformedAccessoryMlfbs = accessoryMlfbs?.ToList() ?? new List<string>();
            // First-slot modules keep their numbers as they are, since their cables are
            // preselected instead.
            if(IsModuleOnFirstAlSlot(device, slot, solutionGraph))
                return transformedAccessoryMlfbs;

            // Numbers with no twice pre-assembled mapping are dropped here. For input [A, B] where
            // only A maps to A2, the result is [A2], not [A2, B].
            var enhancedModuleMlfbs = transformedAccessoryMlfbs.Select(Mlfbs.GetMappedEt200AlPreAssembledTwice).Where(mappedMlfb => !string.IsNullOrEmpty(mappedMlfb)).ToList();

            // If nothing maps, the original list is returned, so the result is never emptied by
            // the mapping.
            if(!enhancedModuleMlfbs.Any())
                return transformedAccessoryMlfbs;

            return enhancedModuleMlfbs;
        }

        public bool HasAccessoriesType(string catalogMlfb, Slot slot, ISolutionGraph solutionGraph)
        {
            // A module mlfb is set or read out from the upload. Accessory types filter will always have accessories independent from slot and therefore can return true
            return true;
        }

        #endregion
    }
}
