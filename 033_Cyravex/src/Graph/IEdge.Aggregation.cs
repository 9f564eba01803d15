/*
 * Adds to the partial edge contract a check of whether the edge is of a given AggregationType.
 */
namespace Cyravex.Graph
{
    using System.Collections.Generic;

    using Cyravex.Collections.Specialized;
    using Cyravex.ComponentModel;

    public partial interface IEdge<TNode> : IGraphElement, ICloneableAndUpdateable, INotificationSwitchable
        where TNode : INode
    {
        bool IsOfAggregation(AggregationType aggregation);
    }
}
