/*
 * A graph of navigation nodes whose edges are NavigationAssociation objects. Nodes are added
 * through the base graph and then connected with Add, which requires the source node to be in the
 * graph already. The queries return all modules, the modules under one group ordered by Sort, and
 * all groups ordered by Sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;

namespace IpcPromotionTool.Base.IpcPromotionTool.Navigation.Model
{
    [Serializable]
    public class NavigationGraph : XGraph, INavigationGraph
    {
        public NavigationGraph() { }

        public NavigationGraph(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// Only the source is checked; the target is taken as given. The association goes to
        /// AddNode with the chosen aggregation.
        /// </summary>
        private void Add(IXNode source, IXNode target, AggregationType aggregation)
        {
            if (ExistsNode(source) == false)
            {
                throw new NavigationGraphException("Source node does not exist");
            }

            var navigationAssociation = new NavigationAssociation
                                        {
                                            Source = source,
                                            Target = target,
                                            Aggregation = aggregation
                                        };

            AddNode(navigationAssociation);
        }

        public void Add(IXNode source, IXNode target)
        {
            if (ExistsNode(source) == false)
            {
                throw new NavigationGraphException("Source node does not exist");
            }

            Add(source, target, AggregationType.None);
        }

        /// <summary>
        /// Each target gets its own association with AggregationType.None. An empty targets array
        /// adds nothing, but a missing source still throws.
        /// </summary>
        public void Add(IXNode source, params IXNode[] targets)
        {
            if (ExistsNode(source) == false)
            {
                throw new NavigationGraphException("Source node does not exist");
            }

            foreach (IXNode target in targets)
            {
                Add(source, target, AggregationType.None);
            }
        }

        public IEnumerable<AppModule> GetAppModules()
        {
            // Unlike the other queries, this one is not sorted.
            return Nodes.OfType<AppModule>();
        }

        public IEnumerable<AppModule> GetAppModules(AppModuleGroup appModuleGroup)
        {
            // Only associations with aggregation None count, which is the kind both public Add
            // overloads create. OrderBy is stable, so Sort values 3, 1, 3 give 1, 3, 3 with the
            // two 3s kept in their returned order.
            return GetNodesFromOutgoingEdges<AppModule>(appModuleGroup, AggregationType.None)
                .OrderBy(module => module.Sort);
        }

        public IEnumerable<AppModuleGroup> GetModuleGroups()
        {
            return Nodes.OfType<AppModuleGroup>().OrderBy(group => group.Sort);
        }
    }
}
