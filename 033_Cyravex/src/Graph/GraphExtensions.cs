using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph.Algorithms;

namespace Cyravex.Graph
{
	/// <summary>
	/// Queries and changes on an <see cref="IGraph"/> built from its edges.
	/// </summary>
	public static class GraphExtensions
	{
		/// <summary>
		/// The nearest node of type <typeparamref name="T"/> above <paramref name="node"/>, searched
		/// breadth first over incoming composite edges; null if there is none.
		/// </summary>
		public static T GetParent<T>(IGraph graph, INode node) where T : class, INode
		{
			if (graph == null) throw new ArgumentNullException("graph");
			if (node == null) throw new ArgumentNullException("node");

			return Search.BreathFirst.IncomingNodes(graph, node).OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// The source of the edge if it is a <typeparamref name="T"/>, else the nearest one above it.
		/// </summary>
		public static T GetParent<T>(IGraph graph, IEdge edge) where T : class, INode
		{
			if (edge == null) throw new ArgumentNullException("edge");

			return edge.Source as T ?? GetParent<T>(graph, edge.Source);
		}

		/// <summary>
		/// Points the edge at <paramref name="newTarget"/>; the edge is taken out of the graph and
		/// added again so that listeners see the change.
		/// </summary>
		public static void ReplugWithNewTarget(this IGraph graph, IEdge edge, INode newTarget)
		{
			if (graph == null) throw new ArgumentNullException("graph");
			if (edge == null) throw new ArgumentNullException("edge");
			if (newTarget == null) throw new ArgumentNullException("newTarget");

			graph.RemoveEdges(new[] { edge });
			edge.Target = newTarget;
			graph.AddEdge(edge);
		}

		/// <summary>
		/// Breadth first over outgoing composite edges like <see cref="IGraph{TGraph,TNode,TEdge}.SearchBreathFirstOutgoing"/>,
		/// but a node matching <paramref name="stop"/> is returned without searching below it.
		/// </summary>
		public static IEnumerable<INode> SearchBreathFirstOutgoing2(this IGraph graph, INode start, INode end, Func<INode, bool> stop)
		{
			if (stop == null) throw new ArgumentNullException("stop");

			return Search.BreathFirst.OutgoingNodes(graph, start, end, AggregationType.Composite, edge => !stop(edge.Source));
		}
	}
}
