using Cyravex.Collections.Generic;
using System.Collections.Generic;
using System.Linq;


namespace Cyravex.Graph.Algorithms
{
    public class BreathFirstSearch
    {
        public static IEnumerable<IEdge> OutgoingEdges(IGraph graph, INode start, INode end = null, System.Func<IEdge, bool> predicate = null)
        {
            if (start == null)
            {
                throw new System.ArgumentNullException("start");
            }

            var visitedEdges = new List<IEdge>();
            
            // This is a FIFO queue, which gives breadth-first order.
            var queue = new Queue<IEdge>();
            IEnumerable<IEdge> edges = graph.GetOutgoingEdges(start, AggregationType.Composite);
            // Enqueue with a sequence is an extension from Cyravex.Collections.Generic that adds
            // each start edge.
            queue.Enqueue(edges);

            while (0 < queue.Count)
            {
                var edge = queue.Dequeue();

                // Edges are marked visited only when dequeued, so an edge can be queued twice
                // before its first visit; later copies are skipped here.
                if (visitedEdges.Any(visited => visited.Equals(edge)))
                {
                    continue;
                }

                visitedEdges.Add(edge);

                // The edge touching end is not yielded and the whole search stops there. Nodes are
                // compared by reference.
                if (end != null && (edge.Source == end || edge.Target == end))
                {
                    break;
                }

                yield return edge;

                edges = graph.GetOutgoingEdges(edge.Target, AggregationType.Composite);

                foreach (var outgoingEdge in edges)
                {
                    if (!visitedEdges.Any(visited => visited.Equals(outgoingEdge)))
                    {
                        queue.Enqueue(outgoingEdge);
                    }
                }
            }
        }
    }

    public class Search : Search<IGraph, INode, IEdge>
    {

    }
}
