using System.Collections.Generic;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories
{
    /// <summary>
    /// Filters the accessory groups for a device in a slot, reports whether accessory types exist
    /// for a catalog MLFB, and maps accessory MLFBs to compatible MLFBs of another accessory type.
    /// </summary>
    public interface IAccessoryTypeFilter
    {
        #region public methods

        /// <summary>
        /// Filters the items.
        /// </summary>
        /// <param name="accessoryTypeGraph">The product definition graph.</param>
        /// <param name="catalogMlfb">The catalog MLFB.</param>
        /// <param name="accessoryGroups">The accessory groups.</param>
        /// <param name="device">The device.</param>
        /// <param name="slot">The slot.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        void FilterItems(IProductDefinitionGraph accessoryTypeGraph, string catalogMlfb,
            IEnumerable<Group> accessoryGroups, Device device, Slot slot, ISolutionGraph solutionGraph);

        /// <summary>
        /// Determines whether [has accessories type] [the specified catalog MLFB].
        /// </summary>
        /// <param name="catalogMlfb">The catalog MLFB.</param>
        /// <param name="slot">The slot.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>
        /// 	<c>true</c> if [has accessories type] [the specified catalog MLFB]; otherwise, <c>false</c>.
        /// </returns>
        bool HasAccessoriesType(string catalogMlfb, Slot slot, ISolutionGraph solutionGraph);

        /// <summary>
        /// Maps the MLFBs from one accessory type to another.
        /// </summary>
        /// <param name="catalogMlfb">The catalog MLFB.</param>
        /// <param name="accessoryMlfbs">The accessory MLFBS.</param>
        /// <param name="device">The device.</param>
        /// <param name="slot">The slot.</param>
        /// <param name="solutionGraph"></param>
        /// <returns>
        /// The MLFBs from the target accessory type, that are compatible to the source accessory type.
        /// </returns>
        IEnumerable<string> MapAccesoryMlfbs(string catalogMlfb, IEnumerable<string> accessoryMlfbs, Device device,
            Slot slot, ISolutionGraph solutionGraph);

        #endregion
    }
}
