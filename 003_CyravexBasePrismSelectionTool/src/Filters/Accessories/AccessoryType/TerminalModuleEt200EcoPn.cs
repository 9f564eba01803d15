using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories.AccessoryType
{
    /// <summary>
    /// Accessory type filter for ET200eco PN terminal modules; maps no accessory mlfbs.
    /// </summary>
    internal class TerminalModuleEt200EcoPn : IAccessoryTypeFilter
    {
        #region Implementation of IAccessoryTypeFilter

        /// <summary>
        /// Filters the specified items.
        /// </summary>
        /// <param name="catalogMlfb">The module mlfb.</param>
        /// <param name="device">The device.</param>
        public void FilterItems(IProductDefinitionGraph accessoryTypeGraph, string catalogMlfb, IEnumerable<Group> accessoryGroups,
                                Device device, Slot slot, ISolutionGraph solutionGraph)
        {
        }

        /// <summary>
        /// True regardless of slot or mlfb, so this filter is still chosen for these modules even
        /// though it yields no numbers.
        /// </summary>
        public bool HasAccessoriesType(string catalogMlfb, Slot slot, ISolutionGraph solutionGraph)
        {
            // A module mlfb is set or read out from the upload. Accessory types filter will always have accessories independent from slot and therefore can return true
            return true;
        }

        /// <summary>
        /// Inputs are ignored. Callers must expect an empty sequence, never null, for this module
        /// type.
        /// </summary>
        public IEnumerable<string> MapAccesoryMlfbs(string catalogMlfb, IEnumerable<string> accessoryMlfbs, 
            Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            return Enumerable.Empty<string>();
        }

        #endregion
    }
}
