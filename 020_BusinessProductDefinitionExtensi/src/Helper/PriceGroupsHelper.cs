/*
 * Maintains price-group nodes in a change-set graph and reports which IPC types share a global
 * price group. PriceGroups roots point through Structure edges to RegionalPriceGroup nodes, and a
 * regional group points the same way to headquarter PriceGroup nodes. The lookups therefore walk
 * outgoing edges downward and incoming edges back up. Lookups that start from a headquarter group
 * match it by Name, and regional groups are matched by Id or Name. Links are added and removed
 * through ChangeSetHelper, while GetIpcPerGlobalPriceGroup loads structures from an IIpcService
 * and builds a text listing.
 */
namespace Business.ProductDefinition.Extension.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Business.ProductDefinition.Extension.Structure;
    using Cyravex.Base.Services;
    using Cyravex.Business.Model;
    using Cyravex.Business.ProductDefinition.Model;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    using Cyravex.Business.ProductDefinition.Model.Prices;
    using Cyravex.Business.ProductDefinition.Helper;
    using Cyravex.Business.ProductDefinition.Model.Structure;
    using Cyravex.Graph;

    public static class PriceGroupsHelper
    {
        #region Constant and Static Fields

        /// <summary>
        /// Parameter name used by each ArgumentNullException thrown here for a null graph argument.
        /// </summary>
        private const string ChangeSetGraphExceptionText = "changeSetGraph";

        #endregion

        #region Public Methods and Operators

        public static void Add(IChangeSetGraph changeSetGraph, RegionalPriceGroup regionalPriceGroup, params PriceGroup[] priceGroup)
        {
            if (changeSetGraph == null)
            {
                throw new ArgumentNullException(ChangeSetGraphExceptionText);
            }

            if (null == regionalPriceGroup)
            {
                throw new ArgumentNullException("regionalPriceGroup");
            }

            // OfType drops null entries of the params array before the links are handed to
            // ChangeSetHelper; an empty array passes an empty set.
            ChangeSetHelper.Add(changeSetGraph, regionalPriceGroup, priceGroup.OfType<IBusinessObject>().ToArray());
        }

        public static void Add(IChangeSetGraph changeSetGraph, Structure.PriceGroups priceGroups, params Structure.RegionalPriceGroup[] regionalPriceGroup)
        {
            if (changeSetGraph == null)
            {
                throw new ArgumentNullException(ChangeSetGraphExceptionText);
            }

            if (null == priceGroups)
            {
                throw new ArgumentNullException("priceGroups");
            }

            ChangeSetHelper.Add(changeSetGraph, priceGroups, regionalPriceGroup.OfType<IBusinessObject>().ToArray());
        }

        /// <summary>
        /// Case-sensitive name check across the regional groups of every PriceGroups root. A null
        /// or empty name is never reported as a duplicate, and it returns before the graph is
        /// checked for null.
        /// </summary>
        public static bool CheckNameDefinedDoublet(IChangeSetGraph changeSetGraph, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            foreach (var regionalPg in GetRegionalPriceGroups(changeSetGraph))
            {
                if ((null != regionalPg) && (regionalPg.Name == name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets all headquarter price groups.
        /// </summary>
        /// <param name="changeSetGraph">The change set graph.</param>
        /// <returns>
        /// Collection of headquarter price groups.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static IEnumerable<PriceGroup> GetAllHeadquaterPriceGroups(IChangeSetGraph changeSetGraph)
        {
            if (changeSetGraph == null)
            {
                throw new ArgumentNullException(ChangeSetGraphExceptionText);
            }

            // The filter runs lazily, so the result reflects the graph as it is at the time of
            // enumeration.
            return changeSetGraph.Nodes.OfType<PriceGroup>().Where(node => node.IsHeadquarter);
        }

        /// <summary>
        /// Joins the display Text of the groups in Name order and leaves a trailing separator after
        /// the last one. For groups named A and B with texts Alpha and Beta, the result is "Alpha,
        /// Beta, ", and an empty input gives an empty string.
        /// </summary>
        private static string GetCombinedIpcNames(IEnumerable<Group> ipcTypes)
        {
            var result = string.Empty;
            foreach (var ipc in ipcTypes.OrderBy(ipc => ipc.Name))
            {
                result += ipc.Text;
                result += ", ";
            }

            return result;
        }

        public static IEnumerable<PriceGroup> GetHeadquaterPriceGroups(IChangeSetGraph changeSetGraph, RegionalPriceGroup regionalPriceGroup)
        {
            if (changeSetGraph == null)
            {
                throw new ArgumentNullException(ChangeSetGraphExceptionText);
            }

            if (null == regionalPriceGroup)
            {
                throw new ArgumentNullException("regionalPriceGroup");
            }

            // A regional group that is missing from this graph fails here with a plain Exception
            // before any edge is followed.
            if (!changeSetGraph.ExistsIdentifiable(regionalPriceGroup))
            {
                throw new Exception("regionalPriceGroup does not exist in the changeSetGraph.");
            }

            return changeSetGraph.GetNodesFromOutgoingEdges<PriceGroup>(regionalPriceGroup, AggregationType.Structure);
        }

        /// <summary>
        /// Loads the family structure, then loads each IPC type's own structure and asks
        /// PriceGroupHelper for the price group of that type's Group node, collecting the types per
        /// price group. The result has one line per group in the form "Name: texts" followed by a
        /// newline, for example "PG1: Alpha, Beta, \n".
        /// </summary>
        public static string GetIpcPerGlobalPriceGroup(IIpcService ipcService, string ipcCapdFilePath)
        {
            var globalStructure = ipcService.GetIpcFamilyStructure(ipcCapdFilePath, true) as IProductDefinitionGraph;
            var ipcTypes = ipcService.GetIpcTypes(globalStructure).OfType<Group>().ToList();

            // dictionary<globalPriceGroup, IPC Types>
            var resultDictionary = new Dictionary<PriceGroup, List<Group>>();
            var resultString = string.Empty;

            foreach (var ipcType in ipcTypes)
            {
                // Types whose structure is not an IProductDefinitionGraph are skipped.
                var structure = ipcService.GetIpcTypeStructure(ipcType.Name, ipcCapdFilePath, true) as IProductDefinitionGraph;
                if (structure != null)
                {
                    // The type node is found again by Id inside its own structure; First throws
                    // InvalidOperationException when no node has that Id.
                    var group = structure.Nodes.First(nd => nd.Id == ipcType.Id) as Group;
                    var globalPriceGroup = PriceGroupHelper.GetPriceGroupForElement(structure, group);

                    if ((null != globalPriceGroup))
                    {
                        // Types that share a price group end up in one list, with keys compared by
                        // PriceGroup's own equality.
                        if (!resultDictionary.ContainsKey(globalPriceGroup))
                        {
                            resultDictionary.Add(globalPriceGroup, new List<Group> { group });
                        }
                        else
                        {
                            resultDictionary[globalPriceGroup].Add(group);
                        }
                    }
                }
            }

            // Rebuilds the dictionary from entries sorted by price group Name, so the listing is
            // written in name order.
            resultDictionary = resultDictionary.OrderBy(item => item.Key.Name).ToDictionary(keyItem => keyItem.Key, valueItem => valueItem.Value);

            foreach (var resultItem in resultDictionary)
            {
                if (null != resultItem.Key)
                {
                    resultString += resultItem.Key.Name;
                    resultString += ": ";
                    resultString += GetCombinedIpcNames(resultItem.Value);
                    resultString += "\n";
                }
            }

            return resultString;
        }

        /// <summary>
        /// Get all regional price groups to add to the headquarter price group
        /// </summary>
        /// <param name="changeSetGraph">The change set graph.</param>
        /// <param name="priceGroupRootElement">PriceGroup root element.</param>
        /// <returns>
        /// All regional price groups to add to the headquarter price group
        /// </returns>
        public static IEnumerable<RegionalPriceGroup> GetRegionalPriceGroup(IChangeSetGraph changeSetGraph, Structure.PriceGroups priceGroupRootElement)
        {
            if (changeSetGraph == null)
            {
                throw new ArgumentNullException(ChangeSetGraphExceptionText);
            }

            // Follows Structure edges out of the given root and keeps only RegionalPriceGroup
            // targets. The root itself is not null-checked, and the graph argument is used only
            // for its own null check.
            return priceGroupRootElement.GetOutgoingEdges(AggregationType.Structure).Select(edge => edge.Target).OfType<RegionalPriceGroup>();
        }

        /// <summary>
        /// Gets the regional price group to add to the headquarter price group.
        /// </summary>
        /// <param name="changeSetGraph">The change set graph.</param>
        /// <param name="headquaterPriceGroup">The headquarter price group.</param>
        /// <returns>
        /// The regional price group the to add to the headquarter price group.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">changeSetGraph</exception>
        public static RegionalPriceGroup GetRegionalPriceGroup(IChangeSetGraph changeSetGraph, PriceGroup headquaterPriceGroup)
        {
            if (changeSetGraph == null)
            {
                throw new ArgumentNullException(ChangeSetGraphExceptionText);
            }

            if (null == headquaterPriceGroup)
            {
                return null;
            }

            // Matching by Name lets a price group instance from another graph resolve to this
            // graph's node. A null argument or no name match returns null instead of throwing.
            var headquaterPriceGroupNode = GetAllHeadquaterPriceGroups(changeSetGraph).FirstOrDefault(item => item.Name == headquaterPriceGroup.Name);

            if (null == headquaterPriceGroupNode)
            {
                return null;
            }

            // Walks a Structure edge back up to a regional group that links to the headquarter
            // node, taking the first one when several do.
            return changeSetGraph.GetNodesFromIncomingEdges<RegionalPriceGroup>(headquaterPriceGroupNode, AggregationType.Structure).FirstOrDefault();
        }

        private static RegionalPriceGroup GetRegionalPriceGroupById(IChangeSetGraph changeSetGraph, string id)
        {
            // Searches across all PriceGroups roots. SingleOrDefault returns null when no regional
            // group has the Id and throws InvalidOperationException when more than one does.
            return
                ChangeSetHelper.GetChangeSetRoots<Structure.PriceGroups>(changeSetGraph).SelectMany(priceGroup => GetRegionalPriceGroup(changeSetGraph, priceGroup)).SingleOrDefault(pg => pg.Id == id);
        }

        /// <summary>
        /// Gets all regional price groups to add to different headquarter price groups.
        /// </summary>
        /// <param name="changeSetGraph">The change set graph.</param>
        /// <returns>
        /// All regional price groups to add to headquarter price group.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static IEnumerable<RegionalPriceGroup> GetRegionalPriceGroups(IChangeSetGraph changeSetGraph)
        {
            if (changeSetGraph == null)
            {
                throw new ArgumentNullException(ChangeSetGraphExceptionText);
            }

            // Flattens the regional groups of every PriceGroups root into one lazy sequence.
            return ChangeSetHelper.GetChangeSetRoots<Structure.PriceGroups>(changeSetGraph).SelectMany(priceGroup => GetRegionalPriceGroup(changeSetGraph, priceGroup));
        }

        public static void Remove(IChangeSetGraph changeSetGraph, Structure.PriceGroups priceGroups, string regionalPriceGroupId)
        {
            if (changeSetGraph == null)
            {
                throw new ArgumentNullException(ChangeSetGraphExceptionText);
            }

            // Only the first regional group with the Id is removed, through the given priceGroups;
            // an unknown Id leaves the graph unchanged.
            foreach (var regionalPg in GetRegionalPriceGroups(changeSetGraph))
            {
                if ((null != regionalPg) && (regionalPg.Id == regionalPriceGroupId))
                {
                    ChangeSetHelper.Remove(changeSetGraph, priceGroups, regionalPg);
                    return;
                }
            }
        }

        public static void Remove(IChangeSetGraph changeSetGraph, PriceGroup headquaterPriceGroup)
        {
            if (changeSetGraph == null)
            {
                throw new ArgumentNullException(ChangeSetGraphExceptionText);
            }

            if (null == headquaterPriceGroup)
            {
                throw new ArgumentNullException("headquaterPriceGroup");
            }

            // Looked up by Name, as in GetRegionalPriceGroup. A name absent from the graph throws
            // BusinessHelperException rather than being ignored.
            var headquaterPriceGroupNode = GetAllHeadquaterPriceGroups(changeSetGraph).FirstOrDefault(priceGroup => priceGroup.Name == headquaterPriceGroup.Name);

            if (null == headquaterPriceGroupNode)
            {
                throw new Exceptions.BusinessHelperException("headquater price group could not found in changeSetGraph");
            }

            changeSetGraph.RemoveNode(headquaterPriceGroupNode);
        }

        public static void Remove(IChangeSetGraph changeSetGraph, Structure.PriceGroups priceGroups)
        {
            if (changeSetGraph == null)
            {
                throw new ArgumentNullException(ChangeSetGraphExceptionText);
            }

            ChangeSetHelper.Remove(changeSetGraph, priceGroups, priceGroups);
        }

        public static void RemoveRegionalPriceGroups(IChangeSetGraph changeSetGraph, Structure.PriceGroups priceGroups)
        {
            if (changeSetGraph == null)
            {
                throw new ArgumentNullException(ChangeSetGraphExceptionText);
            }

            // ToList snapshots the sequence, which is read through the graph, before the removals
            // start. Each regional group found under any root is removed with the given
            // priceGroups as its owner.
            foreach (var regionalPg in GetRegionalPriceGroups(changeSetGraph).ToList())
            {
                ChangeSetHelper.Remove(changeSetGraph, priceGroups, regionalPg);
            }
        }

        #endregion
    }
}
