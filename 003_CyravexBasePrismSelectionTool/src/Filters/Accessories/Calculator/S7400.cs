using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories.Calculator
{
    /// <summary>
    /// Implements the accessory types calculation rules for a device of type S7-400.
    /// </summary>
    internal class S7400 : IAccessoryCalculator
    {
        /// <summary>
        /// Used to look up the article groups of the device mlfb and of accessory mlfbs.
        /// </summary>
        private readonly IGroupService _groupService;

        public S7400(IGroupService groupService)
        {
            _groupService = groupService;
        }

        /// <summary>
        /// Returns a collection of accessory type high level ids that do not have link table entries.
        /// </summary>
        /// <value>List containing the pre set accessory groups for whom calculation is done from filter.</value>
        public IEnumerable<string> PreSetAccessoryTypes
        {
            // Only this accessory type id takes part in preset calculation;
            // FilterAccessoriesSlections keeps selections with this key only.
            get { return new List<string> { "S7_400_SM_FrontConnector_TopConnect" }; }
        }

        /// <summary>
        /// Returns a collection of accessory mlfbs that do not have link table entries.
        /// </summary>
        /// <param name="accessoriesSelections">List containing the complete accessory selections.</param>
        /// <param name="mlfb">The catalog mlfb.</param>
        /// <value>List containing the pre set accessory groups for whom calculation is done from filter.</value>
        public IEnumerable<string> PreSetAccessories(IDictionary<string, IEnumerable<string>> accessoriesSelections, string mlfb)
        {
            // Returns null rather than an empty list for a missing mlfb, so callers must handle
            // both results.
            if (string.IsNullOrEmpty(mlfb))
            {
                return null;
            }
            if (!accessoriesSelections.Any())
            {
                return new List<string>();
            }
            // Only signal modules and function modules get a preset front connector; other devices
            // get none.
            if (!_groupService.GetGroupNames(mlfb).Any(articleGroup => ArticleGroup.SignalModules.Contains(articleGroup) || articleGroup == "FunctionModule"))
            {
                return new List<string>();
            }
            var filteredAccessoriesSelections = FilterAccessoriesSlections(accessoriesSelections);
            if (!filteredAccessoriesSelections.Any())
            {
                return new List<string>();
            }
            // Only the first mlfb of the first matching selection is considered; the rest of the
            // selection is ignored.
            var accessoriesSelection = filteredAccessoriesSelections.First();
            var firstAccessorieMlfb = accessoriesSelection.Value.FirstOrDefault();
            if (string.IsNullOrEmpty(firstAccessorieMlfb))
            {
                return new List<string>();
            }
            var accessorieGroups = _groupService.GetGroupNames(firstAccessorieMlfb).ToList();
            // The mlfb is preset only when it is a screw, spring or crimp front connector; each
            // case returns the same single item list.
            if (accessorieGroups.Contains("FrontConnectorScrewContacts"))
            {
                return new List<string> { firstAccessorieMlfb };
            }
            if (accessorieGroups.Contains("FrontConnectorSpringContacts"))
            {
                return new List<string> { firstAccessorieMlfb };
            }
            if (accessorieGroups.Contains("FrontConnectorCrimpContacts"))
            {
                return new List<string> { firstAccessorieMlfb };
            }
            return new List<string>();
        }

        private IDictionary<string, IEnumerable<string>> FilterAccessoriesSlections(IDictionary<string, IEnumerable<string>> accessoriesSelections)
        {
            // ToDictionary keeps the keys unique because they come from a dictionary already.
            return accessoriesSelections.Where(selection => PreSetAccessoryTypes.Contains(selection.Key)).ToDictionary(selection => selection.Key, selection => selection.Value);
        }
    }
}
