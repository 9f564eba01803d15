/*
 * Contract for a graph whose concrete graph, node and edge types are type parameters, so subgraph
 * methods can return TGraph. It covers adding and removing nodes and edges and looking them up by
 * string id. Incoming and outgoing edge and neighbor queries filter by AggregationType, Composite
 * by default, and by an optional edge predicate. It also covers creating and splicing in subgraphs
 * and breadth- and depth-first searches. Implementations raise ObjectChanged and can be cloned and
 * updated.
 */
namespace Cyravex.Graph
{
    using System;
    using System.Collections.Generic;

    using Cyravex.ComponentModel;
    using Cyravex.Transaction;

    public interface IGraph<TGraph, TNode, TEdge> : ICloneableAndUpdateable, INotifyObjectChanged
        where TNode : INode
        where TEdge : IEdge<TNode>
    {
        IEnumerable<TEdge> Edges { get; }

        IEnumerable<TNode> Nodes { get; }

        bool RaiseAggregatesObjectChanged { get; set; }

        IEnumerable<TNode> RootNodes { get; }

        void AddEdge(TEdge edge);

        void AddNode(TNode node);

        void AddSubGraph(TGraph subGraph, TEdge edge);

        /// <summary>
        /// Unlike the other AddSubGraph overload, this one takes a factory and attaches the
        /// subgraph at a node rather than through an edge.
        /// </summary>
        void AddSubGraph(AbstractGraphFactory<TGraph, TNode, TEdge> factory, TGraph subGraph, TNode node);

        void AddSubGraphToNodeByReplacingSourceNode(TGraph subGraph, TNode source, TNode target);

        void ChangeId(TNode node, string newId);

        void Clear();

        TGraph CreateSubGraphFromOutgoingEdges(TNode node);

        TGraph CreateSubGraphFromOutgoingEdges(TGraph graph, TNode node);

        bool ExistsDirectedEdge(TNode source, TNode target);

        bool ExistsEdge(TEdge edge);

        bool ExistsEdge(TNode node1, TNode node2);

        bool ExistsNode(TNode node);

        TEdge GetEdge(string id);

        IEnumerable<TEdge> GetEdges(TNode node1, TNode node2);

        IEnumerable<TEdge> GetIncomingEdges(TNode node, AggregationType aggregation = AggregationType.Composite);

        TNode GetNode(string id);

        IEnumerable<TNode> GetNodesFromIncomingEdges(TNode node, AggregationType aggregation = AggregationType.Composite, Func<TEdge, bool> predicate = null);

        /// <summary>
        /// T must be a reference type derived from TNode, and this overload returns the nodes typed
        /// as T.
        /// </summary>
        IEnumerable<T> GetNodesFromIncomingEdges<T>(TNode node, AggregationType aggregation = AggregationType.Composite, Func<TEdge, bool> predicate = null)
            where T : class, TNode;

        IEnumerable<TNode> GetNodesFromOutgoingEdges(TNode node, AggregationType aggregation = AggregationType.Composite, Func<TEdge, bool> predicate = null);

        IEnumerable<T> GetNodesFromOutgoingEdges<T>(TNode node, AggregationType aggregation = AggregationType.Composite, Func<TEdge, bool> predicate = null)
            where T : class, TNode;

        IEnumerable<TEdge> GetOutgoingEdges(TNode node, AggregationType aggregation = AggregationType.Composite);

        bool IsRootNode(INode node);

        void RemoveEdges(IEnumerable<TEdge> edges);

        void RemoveEdges(TNode node1, TNode node2, Func<TEdge, bool> predicate);

        void RemoveNode(TNode node);

        void RemoveNodes(IEnumerable<TNode> nodes);

        /// <summary>
        /// end is optional and defaults to default(TNode); unlike the other search overloads, this
        /// one carries no Obsolete mark.
        /// </summary>
        IEnumerable<TNode> SearchBreathFirstIncoming(TNode start, TNode end = default(TNode));

        /// <summary>
        /// Obsolete with error set to false, so callers still compile but get a warning; the
        /// message names the Search.BreathFirst or Search.DepthFirst member to use instead.
        /// </summary>
        [Obsolete("Search.BreathFirst.IncomingNodes verwenden", false)]
        IEnumerable<TNode> SearchBreathFirstIncoming(TNode start, Func<TEdge, bool> edgePredicate);

        [Obsolete("Search.BreathFirst.IncomingNodes verwenden", false)]
        IEnumerable<TNode> SearchBreathFirstIncoming(TNode start, TNode end, Func<TEdge, bool> edgePredicate);

        [Obsolete("Search.BreathFirst.IncomingEdges verwenden", false)]
        IEnumerable<TEdge> SearchBreathFirstIncomingEdges(TNode start, TNode end = default(TNode));

        [Obsolete("Search.BreathFirst.IncomingEdges verwenden", false)]
        IEnumerable<TEdge> SearchBreathFirstIncomingEdges(TNode start, TNode end, Func<TEdge, bool> predicate);

        [Obsolete("Search.BreathFirst.OutgoingNodes verwenden", false)]
        IEnumerable<TNode> SearchBreathFirstOutgoing(TNode start);

        [Obsolete("Search.BreathFirst.OutgoingEdges verwenden", false)]
        IEnumerable<TEdge> SearchBreathFirstOutgoingEdges(TNode start, TNode end = default(TNode));

        [Obsolete("Search.DepthFirst.IncomingNodes verwenden", false)]
        IEnumerable<TNode> SearchDepthFirstIncoming(TNode start, TNode end = default(TNode));

        [Obsolete("Search.DepthFirst.OutgoingNodes verwenden", false)]
        IEnumerable<TNode> SearchDepthFirstOutgoing(TNode start, TNode end = default(TNode));

        void UncheckedRemoveNode(TNode node);
    }
}
