/*
 * Creates, queries and removes Connection edges in a solution graph. Add wires a connection
 * between two existing nodes. The query methods pick connections around a node, either through the
 * breadth-first Search helper or through the graph's direct incoming and outgoing edge lists,
 * filtering by connection type or a predicate. Another overload scans every edge of a concrete
 * Graph, and Remove deletes connections one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;

namespace Cyravex.Business.SelectionTool.Model.Helper
{
    public static class ConnectionHelper
    {
        /// <summary>
        /// All checks run before the connection's Source and Target are set, so a failed call
        /// leaves the passed connection unchanged. On success, that same object is mutated and
        /// added as the edge.
        /// </summary>
        public static void Add(this ISolutionGraph graph, Connection connection, Identifiable source, Identifiable target)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");

            if (null == source)
                throw new ArgumentNullException("source");

            if (!graph.Exists(source))
                throw new SolutionGraphException(string.Format("source (ID:{0}) does not exist in Graph", source.Id));

            if (null == target)
                throw new ArgumentNullException("target");

            if (!graph.Exists(target))
                throw new SolutionGraphException(string.Format("target (ID:{0}) does not exist in Graph", target.Id));

            if (graph.Exists(connection))
                throw new SolutionGraphException(string.Format("connection (ID:{0}) exists", connection.Id));
            
            connection.Source = source;
            connection.Target = target;

            graph.AddEdge(connection);
        }

        /// <summary>
        /// Combines the outgoing and incoming search results whose ConnectionType equals
        /// connectionType exactly. The list is built eagerly, with outgoing results first.
        /// </summary>
        public static IEnumerable<Connection> GetAllConnections(this ISolutionGraph graph, Identifiable identifiable, string connectionType)
        {
            if (null == graph)
                throw new ArgumentNullException("graph");

            if (null == identifiable)
                throw new ArgumentNullException("identifiable");

            var connections = Search<IGraph, INode, IEdge>.BreathFirst
                .OutgoingEdges(graph, identifiable, null, AggregationType.Source)
                .OfType<Connection>()
                .Where(conn => conn.ConnectionType == connectionType)
                .ToList();

            connections.AddRange(Search<IGraph, INode, IEdge>.BreathFirst
                .IncomingEdges(graph, identifiable, null, AggregationType.Source)
                .OfType<Connection>()
                .Where(conn => conn.ConnectionType == connectionType));

            return connections;
        }

        /// <summary>
        /// Searches outgoing edges by default and incoming edges when identifiableIsTarget is true.
        /// A null predicate becomes one that accepts every connection. The result is lazy, so the
        /// predicate runs during enumeration, not here.
        /// </summary>
        public static IEnumerable<Connection> GetConnections(this ISolutionGraph graph, Identifiable identifiable, bool identifiableIsTarget = false, Func<Connection, bool> predicate = null)
        {
            if (null == graph)
                throw new ArgumentNullException("graph");

            if (null == identifiable)
                throw new ArgumentNullException("identifiable");

            if (null == predicate)
                predicate = connection => true;

            if (!identifiableIsTarget)
            {
                return Search<IGraph, INode, IEdge>.BreathFirst
                .OutgoingEdges(graph, identifiable, null, AggregationType.Source)
                .OfType<Connection>()
                .Where(item => predicate(item));
            }
            else
            {
                return Search<IGraph, INode, IEdge>.BreathFirst
                .IncomingEdges(graph, identifiable, null, AggregationType.Source)
                .OfType<Connection>()
                .Where(item => predicate(item));
            }
        }

        /// <summary>
        /// Reads all edges of a concrete Graph.Graph. An empty type list is checked first and
        /// yields an empty sequence, while any other graph type yields null. A connection matches
        /// when its ConnectionType is in connectionTypes.
        /// </summary>
        public static IEnumerable<Connection> GetConnections(this ISolutionGraph solutionGraph, params string[] connectionTypes)
        {
            Graph.Graph graph = solutionGraph as Graph.Graph;

            if (!connectionTypes.Any())
                return Enumerable.Empty<Connection>();

            if (graph == null)
                return null;

            return graph.Edges
                .OfType<Connection>()
                .Where(conn => connectionTypes.Contains(conn.ConnectionType));
        }

        /// <summary>
        /// Reads only the node's own incoming edge list, not the Search traversal used by
        /// GetConnections. The graph must also be an IGraph, or an ArgumentException is thrown.
        /// </summary>
        public static IEnumerable<Connection> GetDirectIncomingConnections(this ISolutionGraph graph, Identifiable identifiable, Func<Connection, bool> predicate = null)
        {
            if (null == graph)
                throw new ArgumentNullException("graph");

            if (!(graph is IGraph))
                throw new ArgumentException("graph is not IGraph");

            if (null == identifiable)
                throw new ArgumentNullException("identifiable");

            if (null == predicate)
                predicate = connection => true;

            return graph
                .GetIncomingEdges(identifiable, AggregationType.Source)
                .OfType<Connection>()
                .Where(item => predicate(item));
        }

        /// <summary>
        /// Outgoing twin of GetDirectIncomingConnections, with the same checks and lazy predicate
        /// filtering.
        /// </summary>
        public static IEnumerable<Connection> GetDirectOutgoingConnections(this ISolutionGraph graph, Identifiable identifiable, Func<Connection, bool> predicate = null)
        {
            if (null == graph)
                throw new ArgumentNullException("graph");

            if (!(graph is IGraph))
                throw new ArgumentException("graph is not IGraph");

            if (null == identifiable)
                throw new ArgumentNullException("identifiable");

            if (null == predicate)
                predicate = connection => true;

            return graph
                .GetOutgoingEdges(identifiable, AggregationType.Source)
                .OfType<Connection>()
                .Where(item => predicate(item));
        }

        public static void Remove(ISolutionGraph graph, params Connection[] connections)
        {
            if (null == graph)
                throw new ArgumentNullException("graph");

            if (null == connections)
                throw new ArgumentNullException("connections");

            // Each connection is checked and removed in order, so the first missing one throws
            // after the earlier ones are already gone.
            foreach (var connection in connections)
            {
                if (!graph.Exists(connection))
                    throw new SolutionGraphException("connection does not exist");

                graph.Remove(connection);
            }
        }
    }
}
