using System.Collections.Generic;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories
{
    /// <summary>
    /// Default implementation of the <see cref="IAccessoryTypeFilter"/> and <see cref="IAccessoryCalculator"/> interface. 
    /// </summary>
    internal class Default : IAccessoryTypeFilter, IAccessoryCalculator
    {
        /// <summary>
        /// Filters the accessory type ProductDefinition graph based on the current selections and the specified accessory type group ids.
        /// The default implementation does not filter anything.
        /// </summary>
        /// <param name="accessoryTypeGraph"> <see cref="IProductDefinitionGraph"/> representing all accessory types given by the accessory type groups.</param>
        public void FilterItems(IProductDefinitionGraph accessoryTypeGraph, string catalogMlfb, IEnumerable<Group> accessoryGroups, Device device, Slot slot, ISolutionGraph solutionGraph)
        {
        }

        /// <summary>
        /// Provides the possibility to map specific accessory mlfbs to another mlfb if necessary.
        /// The default implementation just returns the same list of mlfbs.
        /// </summary>
        /// <param name="catalogMlfb">The catalog mlfb of the current slot.</param>
        /// <param name="accessoryMlfbs">A collection of accessory mlfbs that may be mapped.</param>
        /// <param name="device">The current device.</param>
        /// <param name="slot">The current slot.</param>
        /// <param name="solutionGraph">The <see cref="ISolutionGraph"/> that is a part of this device.</param>
        /// <returns>Returns a collection of accessory mlfbs.</returns>
        public IEnumerable<string> MapAccesoryMlfbs(string catalogMlfb, IEnumerable<string> accessoryMlfbs, Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            // Mlfbs pass through unchanged, so callers get back the same collection they passed
            // in.
            return accessoryMlfbs;
        }

        /// <summary>
        /// Returns a collection of accessory type high level ids that do not have link table entries.
        /// The default implementation of this function returns an empty list. 
        /// </summary>
        /// <value>List containing the pre set accessory groups for whom calculation is done from filter.</value>
        public IEnumerable<string> PreSetAccessoryTypes
        {
            // A new empty list on each read, so no accessory type is preset and callers may change
            // the result freely.
            get { return new List<string>(); }
        }

        /// <summary>
        /// Returns a collection of accessory mlfbs that do not have link table entries.
        /// The default implementation of this function returns an empty list. 
        /// </summary>
        /// <param name="accessoriesSelections">List containing the complete accessory selections.</param>
        /// <param name="mlfb">The catalog mlfb.</param>
        /// <value>List containing the pre set accessory groups for whom calculation is done from filter.</value>
        public IEnumerable<string> PreSetAccessories(IDictionary<string, IEnumerable<string>> accessoriesSelections, string mlfb)
        {
            // No accessories are preset for any selection or mlfb, including a null or empty mlfb.
            return new List<string>();
        }

        /// <summary> Determines whether the device has accessories of this accessory type.</summary>
        /// <param name="catalogMlfb">The catalog mlfb for the current selected device.</param>
        /// <param name="slot">The <see cref="Slot"/> for whom we want to check if it has accessories of this accessory type.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <returns>Always <c>true</c>.</returns>
        public bool HasAccessoriesType(string catalogMlfb, Slot slot, ISolutionGraph solutionGraph)
        {
            // Every slot counts as having accessories of this type, so no accessory type is hidden
            // by default.
            return true;
        }
    }
}
