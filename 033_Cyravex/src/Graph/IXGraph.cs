/*
 * Extends the graph contract with a node count and operations on IXNode and IXEdge. These add
 * edges, nodes, root nodes and whole object graphs reached from a node or edge, by default over
 * All aggregations with no predicate. Its Edges and Nodes redeclare, and so hide, the base
 * members.
 */
namespace Cyravex.Graph
{
    using System;
    using System.Collections.Generic;

    public interface IXGraph<TGraph, TNode, TEdge> : IGraph<TGraph, TNode, TEdge>
        where TGraph : IGraph<TGraph, TNode, TEdge>
        where TNode : INode
        where TEdge : IEdge<TNode>
    {
        IEnumerable<TEdge> Edges { get; }

        IEnumerable<TNode> Nodes { get; }

        int NodesCount { get; }

        void AddEdge(params IXEdge[] edges);

        void AddNode(params IXEdge[] edges);

        void AddNode(IXNode parentNode, IXNode node);

        void AddObjectGraph(IXNode rootNode, AggregationType aggregation = AggregationType.All, Func<IXEdge, bool> predicate = null);

        void AddObjectGraph(IXEdge edge, AggregationType aggregation = AggregationType.All, Func<IXEdge, bool> predicate = null);

        void AddRootNode(IXNode node);

        void RemoveEdge(params IXEdge[] edges);
    }
}
