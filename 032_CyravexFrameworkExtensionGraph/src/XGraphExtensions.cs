/*
 * Finds the first node of a requested type among the incoming nodes of a node, or of an edge's
 * source, using the library's breadth-first search. It returns the type's default when no such
 * node is found.
 */
using System;
using System.Linq;
using Cyravex.Collections.Specialized;
using Cyravex.Common;
using Cyravex.Common.DataBinding;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.Transaction;


namespace Cyravex.FrameworkExtension.Graph
{
	public static class XGraphExtensions
	{
		#region METHODS

		public static T GetParent<T>(this IXGraph graph, IXNode child)
			where T : IXNode
		{
			if (null == child)
				throw new ArgumentNullException("child");
			var incomingNode = Search<IXGraph, IXNode, IXEdge>.BreathFirst.IncomingNodes(graph, child, null);
			return incomingNode.OfType<T>().FirstOrDefault();
		}

		public static T GetParent<T>(this IXGraph graph, IXEdge association)
			where T : IXNode
		{
			// An edge's parent is looked up from its source node, so it matches GetParent called
			// on that source.
			var incomingNode = Search<IXGraph, IXNode, IXEdge>.BreathFirst.IncomingNodes(graph, association.Source, null);
			return incomingNode.OfType<T>().FirstOrDefault();
		}
		#endregion
	}
}
