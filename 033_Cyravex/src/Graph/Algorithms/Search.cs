/*
 * Provides breadth-first and depth-first traversals over a graph's edges, all built on one Walk
 * iterator. Walk keeps a set of reached nodes and a linked list of pending edges. Breadth-first
 * appends new edges at the back; depth-first pushes them onto the front in their original order,
 * so one loop serves both. The edge methods return every followed edge, including edges into nodes
 * already reached, while the node methods drop those. Results are lazy: nothing runs, not even the
 * argument checks, until the sequence is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Graph.Algorithms
{
    /// <summary>
    /// Walks a graph from a start node over outgoing or incoming edges. The start node is not
    /// yielded and each node or edge comes at most once. Only edges of the given aggregation
    /// (default Composite) that pass the predicate are followed. Reaching <c>end</c> stops the walk
    /// before <c>end</c> is yielded.
    /// </summary>
    public class Search<TGraph, TNode, TEdge>
        where TGraph : IGraph<TGraph, TNode, TEdge>
        where TNode : INode
        where TEdge : IEdge<TNode>
    {
        /// <summary>
        /// The edge methods yield every followed edge, so a graph with cycles gives more edges than
        /// nodes.
        /// </summary>
        public static class BreathFirst
        {
            public static IEnumerable<TEdge> IncomingEdges(TGraph graph, TNode start, TNode end = default(TNode), AggregationType aggregation = AggregationType.Composite, Func<TEdge, bool> predicate = null)
            {
                return Walk(graph, start, end, aggregation, predicate, false, false).Select(step => step.Key);
            }

            public static IEnumerable<TNode> IncomingNodes(TGraph graph, TNode start, TNode end = default(TNode), AggregationType aggregation = AggregationType.Composite, Func<TEdge, bool> predicate = null)
            {
                // A default Value marks an edge into a node already reached; dropping it leaves
                // each node once.
                return Walk(graph, start, end, aggregation, predicate, false, false).Where(step => step.Value != null).Select(step => step.Value);
            }

            /// <summary>
            /// Uses the default end, so the walk runs until no edges remain.
            /// </summary>
            public static IEnumerable<TNode> IncomingNodes(TGraph graph, TNode start, Func<TEdge, bool> predicate)
            {
                return IncomingNodes(graph, start, default(TNode), AggregationType.Composite, predicate);
            }

            public static IEnumerable<TNode> IncomingNodes(TGraph graph, TNode start, AggregationType aggregation, Func<TEdge, bool> predicate = null)
            {
                return IncomingNodes(graph, start, default(TNode), aggregation, predicate);
            }

            public static IEnumerable<TEdge> OutgoingEdges(TGraph graph, TNode start, TNode end = default(TNode), AggregationType aggregation = AggregationType.Composite, Func<TEdge, bool> predicate = null)
            {
                return Walk(graph, start, end, aggregation, predicate, true, false).Select(step => step.Key);
            }

            public static IEnumerable<TNode> OutgoingNodes(TGraph graph, TNode start, TNode end = default(TNode), AggregationType aggregation = AggregationType.Composite, Func<TEdge, bool> predicate = null)
            {
                return Walk(graph, start, end, aggregation, predicate, true, false).Where(step => step.Value != null).Select(step => step.Value);
            }

            public static IEnumerable<TNode> OutgoingNodes(TGraph graph, TNode start, Func<TEdge, bool> predicate)
            {
                return OutgoingNodes(graph, start, default(TNode), AggregationType.Composite, predicate);
            }

            public static IEnumerable<TNode> OutgoingNodes(TGraph graph, TNode start, AggregationType aggregation, Func<TEdge, bool> predicate = null)
            {
                return OutgoingNodes(graph, start, default(TNode), aggregation, predicate);
            }
        }

        /// <summary>
        /// Goes down each path as far as it leads before taking the next edge.
        /// </summary>
        public static class DepthFirst
        {
            public static IEnumerable<TNode> IncomingNodes(TGraph graph, TNode start, TNode end = default(TNode), AggregationType aggregation = AggregationType.Composite, Func<TEdge, bool> predicate = null)
            {
                return Walk(graph, start, end, aggregation, predicate, false, true).Where(step => step.Value != null).Select(step => step.Value);
            }

            public static IEnumerable<TNode> IncomingNodes(TGraph graph, TNode start, Func<TEdge, bool> predicate)
            {
                return IncomingNodes(graph, start, default(TNode), AggregationType.Composite, predicate);
            }

            public static IEnumerable<TNode> OutgoingNodes(TGraph graph, TNode start, TNode end = default(TNode), AggregationType aggregation = AggregationType.Composite, Func<TEdge, bool> predicate = null)
            {
                return Walk(graph, start, end, aggregation, predicate, true, true).Where(step => step.Value != null).Select(step => step.Value);
            }

            public static IEnumerable<TNode> OutgoingNodes(TGraph graph, TNode start, Func<TEdge, bool> predicate)
            {
                return OutgoingNodes(graph, start, default(TNode), AggregationType.Composite, predicate);
            }
        }

        /// <summary>
        /// Yields each followed edge with the node it leads to, or with the default node when that
        /// node was reached before (so it is neither yielded nor walked again).
        /// </summary>
        static IEnumerable<KeyValuePair<TEdge, TNode>> Walk(TGraph graph, TNode start, TNode end, AggregationType aggregation,
            Func<TEdge, bool> predicate, bool outgoing, bool depthFirst)
        {
            // Walk is an iterator, so these checks run on the first MoveNext and not when a public
            // method is called.
            if (graph == null) throw new ArgumentNullException("graph");
            if (start == null) throw new ArgumentNullException("start");

            // The start counts as reached from the outset. An edge leading back to it is yielded
            // with the default node, and the start itself never appears.
            var reached = new HashSet<INode> { start };
            var pending = new LinkedList<TEdge>();
            // A null predicate follows every edge of the given aggregation.
            Func<TNode, IEnumerable<TEdge>> next = node => (outgoing ? graph.GetOutgoingEdges(node, aggregation) : graph.GetIncomingEdges(node, aggregation))
                .Where(predicate ?? (e => true));

            foreach (var edge in next(start)) pending.AddLast(edge);

            while (pending.Count > 0)
            {
                var edge = pending.First.Value;
                pending.RemoveFirst();
                // The far end is the target when walking outgoing edges and the source when
                // walking incoming ones.
                var node = outgoing ? edge.Target : edge.Source;

                // The end check runs before the reached check. It ends the whole walk, even with
                // edges still pending, and the edge into end is not yielded.
                if (end != null && end.Equals(node)) yield break;
                if (!reached.Add(node))
                {
                    yield return new KeyValuePair<TEdge, TNode>(edge, default(TNode));
                    continue;
                }

                yield return new KeyValuePair<TEdge, TNode>(edge, node);

                // Materialised so that the edges can be reversed for depth-first order.
                var edges = next(node).ToList();
                if (depthFirst)
                {
                    // For edges a, b, c: reversing gives c, b, a, and pushing each onto the front
                    // yields a, b, c ahead of the older pending edges. So a is taken next.
                    edges.Reverse();
                    foreach (var e in edges) pending.AddFirst(e);
                }
                else
                {
                    // Appending keeps all edges of earlier nodes ahead of these ones.
                    foreach (var e in edges) pending.AddLast(e);
                }
            }
        }
    }
}
