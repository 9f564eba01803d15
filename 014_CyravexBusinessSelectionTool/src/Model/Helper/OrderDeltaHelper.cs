using System;
using System.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model.Helper
{
    /// <summary>
    /// Links order deltas to devices or article containers in the solution graph and reads them
    /// back.
    /// </summary>
    public static class OrderDeltaHelper
    {
        /// <summary>
        /// Adds the order delta to device.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="orderDelta">The order delta.</param>
        /// <param name="device">The device.</param>
        /// <returns>OrderDelta.</returns>
        /// <exception cref="System.ArgumentNullException">device</exception>
        public static OrderDelta AddTo(ISolutionGraph graph, OrderDelta orderDelta, Device device)
        {
            // Only the target is checked here; graph and delta are passed on as given.
            if (null == device)
            {
                throw new ArgumentNullException("device");
            }
            DeviceHelper.AddOrderDelta(graph, device, orderDelta);
            return orderDelta;
        }
        /// <summary>
        /// Adds the order delta to the article container.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="orderDelta">The order delta.</param>
        /// <param name="articleContainer">The article container.</param>
        /// <returns>OrderDelta.</returns>
        /// <exception cref="System.ArgumentNullException">articleContainer</exception>
        public static OrderDelta AddTo(ISolutionGraph graph, OrderDelta orderDelta, ArticleContainer articleContainer)
        {
            if (null == articleContainer)
            {
                throw new ArgumentNullException("articleContainer");
            }
            ArticleContainerHelper.AddOrderDelta(graph, articleContainer, orderDelta);
            return orderDelta;
        }

        /// <summary>
        /// Gets the order deltas.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="identifiable">The identifiable.</param>
        /// <returns>IEnumerable&lt;OrderDelta&gt;.</returns>
        /// <exception cref="System.ArgumentNullException">graph
        /// or
        /// identifiable</exception>
        public static IEnumerable<OrderDelta> GetOrderDeltas(ISolutionGraph graph, Identifiable identifiable)
        {
            if (null == graph)
            {
                throw new ArgumentNullException("graph");
            }
            if (null == identifiable)
            {
                throw new ArgumentNullException("identifiable");
            }
            // Order deltas are the nodes reached by outgoing edges from the element.
            return graph.GetNodesFromOutgoingEdges<OrderDelta>(identifiable);
        }
    }
}
