/*
 * Builds and reads a change-set graph around a ChangeSet root node: SetChangeSet installs that
 * root and refuses a second one, AddChangeSetRoots links ChangeSetRoot objects under it through
 * IdentifiableAssociation nodes, and GetChangeSetRoots reads them back over aggregation edges.
 * SetChangeSet must run first, because AddChangeSetRoots throws when GetChangeSet finds no
 * ChangeSet. The internal Add and Remove check that the source is already in the graph before
 * changing it.
 */
namespace Business.ProductDefinition.Extension.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Business.ProductDefinition.Extension.Exceptions;
    using Business.ProductDefinition.Extension.Factories;
    using Business.ProductDefinition.Extension.Structure;

    using Cyravex.FrameworkExtension.Graph;

    using Cyravex;
    using Cyravex.Business.Model;
    using Cyravex.Business.ProductDefinition.Model.Associations;
    using Cyravex.Graph;

    public static class ChangeSetHelper
    {
        /// <summary>
        /// Adds one IdentifiableAssociation from source for each target. An empty targets array
        /// adds nothing, and a source missing from the graph throws before any association is made.
        /// </summary>
        internal static void Add(
            IChangeSetGraph graph,
            IBusinessObject source,
            params IBusinessObject[] targets)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (targets == null)
            {
                throw new ArgumentNullException("targets");
            }

            if (!graph.ExistsIdentifiable(source))
            {
                throw new Exception("source not exist in graph");
            }

            foreach (var target in targets)
            {
                IdentifiableAssociation identifiableAssociation =
                    BusinessFactory.CreateIdentifiableAssociation(source, target);
                graph.Add(identifiableAssociation);
            }
        }

        public static void AddChangeSetRoots<T>(IChangeSetGraph graph, params T[] changeSetRoots)
            where T : ChangeSetRoot
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            ChangeSet changeSet = GetChangeSet(graph);
            // The null test goes through the IdentifiableKeyValueContainer<string, string, object>
            // cast, so any equality operator that type defines decides it.
            if (null == (IdentifiableKeyValueContainer<string, string, object>)changeSet)
            {
                throw new BusinessHelperException("no changeSet-Root defined.");
            }

            // Passing an InputElements and a Prices object adds two associations, both from the
            // ChangeSet.
            Add(graph, changeSet, changeSetRoots.OfType<IBusinessObject>().ToArray());
        }

        public static ChangeSet GetChangeSet(IChangeSetGraph graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            // Returns the first ChangeSet among the root nodes, or null when there is none.
            return graph.RootNodes.OfType<ChangeSet>().FirstOrDefault();
        }

        public static IEnumerable<T> GetChangeSetRoots<T>(IChangeSetGraph graph)
            where T : ChangeSetRoot
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            ChangeSet changeSet = GetChangeSet(graph);
            if (null == (IdentifiableKeyValueContainer<string, string, object>)changeSet)
            {
                // Returns an empty list rather than null, so callers can enumerate without a
                // check.
                return new List<T>();
            }

            // OfType<T> filters the linked roots, so asking for Prices skips InputElements under
            // the same ChangeSet.
            return graph.GetNodesFromOutgoingEdges(changeSet, AggregationType.Aggregation).OfType<T>();
        }

        internal static void Remove(IChangeSetGraph graph, IBusinessObject source, IBusinessObject target)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (!graph.ExistsIdentifiable(source))
            {
                throw new Exception("source not exist in graph");
            }

            graph.RemoveNode(target as XNode);
        }

        public static void SetChangeSet(IChangeSetGraph graph, ChangeSet changeSet)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            // Any node that is a ChangeSet blocks the call, which keeps GetChangeSet from having
            // to pick between several.
            if (graph.ExistsIdentifiable(businessObject => businessObject is ChangeSet))
            {
                throw new BusinessHelperException("changeSet exist");
            }

            graph.Add(changeSet);
        }
    }
}
