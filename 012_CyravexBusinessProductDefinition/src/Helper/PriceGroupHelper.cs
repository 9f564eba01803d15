using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Helper
{
    /// <summary>
    /// Static helpers over IProductDefinitionGraph; they hold no state, so every call reads or
    /// changes the graph passed in.
    /// </summary>
    public static class PriceGroupHelper
    {
        /// <summary>
        /// Add a PriceGroup to the product definition
        /// </summary>
        /// <param name="graph">The product definition graph</param>
        /// <param name="name">Name of the Price Group</param>
        /// <param name="description">Description of the Price Group</param>
        /// <param name="hexColor">The color of the price group</param>
        /// <returns>The created PriceGroup</returns>
        public static PriceGroup AddPriceGroup(IProductDefinitionGraph graph, string name, string description, string hexColor)
        {
            // The third argument is passed as true for every group created here; the delivery flag
            // is then set on the returned object before it is added to the graph.
            PriceGroup newPriceGroup = ProductDefinitionFactory.CreatePriceGroup(name, description, true, hexColor);
            newPriceGroup.Delivery = true;
            graph.AddPriceGroup(newPriceGroup);

            return newPriceGroup;
        }

        /// <summary>
        /// Get all PriceGroups from the product definition
        /// </summary>
        /// <param name="graph">The product definition graph</param>
        /// <returns>A list of existing PriceGroups</returns>
        public static IEnumerable<PriceGroup> GetAllAvailablePriceGroups(IProductDefinitionGraph graph)
        {
            // Only price groups hanging directly off the product definition node are returned, so
            // a group not linked there is not listed.
            return graph.GetNodesFromOutgoingEdges<PriceGroup>(graph.GetProductDefinition());
        }

        /// <summary>
        /// Gets the PriceGroup object for a product definition node
        /// DeliveryElements are only expected to have one price group at a time sharing a ProductTypeAssociation
        /// </summary>
        /// <param name="graph">product definition graph</param>
        /// <param name="deliveryElement">the delivery element we want the price group for</param>
        /// <returns>the single element from the price group list</returns>
        public static PriceGroup GetPriceGroupForElement(IProductDefinitionGraph graph, DeliveryElement deliveryElement)
        {
            // Compared by reference against the graph's product definition node, which has its own
            // outgoing price group edges and would otherwise be read as a delivery element's
            // group.
            if (deliveryElement == graph.GetProductDefinition())
            {
                throw new ArgumentException("Method not valid for nodes of type ProductDefinitionElement");
            }

            // Edges are read in both directions and the first match wins; with no price group the
            // result is null, and any further groups are ignored.
            return graph.GetNodesFromOutgoingEdges<PriceGroup>(deliveryElement, AggregationType.UnDirected).FirstOrDefault();
        }

        /// <summary>
        /// Reset the Factor of all PriceGroups in the graph
        /// </summary>
        /// <param name="productDefinitionGraph">The product definition graph</param>
        public static void ResetPriceGroupFactorsInGraph(IXGraph productDefinitionGraph)
        {
            // ToList materialises the sequence before the factors are set, so every PriceGroup
            // node in the graph gets a factor of 1.0.
            productDefinitionGraph.Nodes.OfType<PriceGroup>().ToList().ForEach(pg => pg.Factor = 1.0);
        }
    }
}
