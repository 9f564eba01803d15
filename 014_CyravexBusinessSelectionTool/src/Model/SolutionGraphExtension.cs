/*
 * Extension methods that let callers query an ISolutionGraph in terms of Identifiable nodes and
 * IdentifiableAssociation edges instead of plain nodes and edges. Most of them null-check their
 * argument and then delegate to the graph, to GraphExtensions, or to a breadth-first search.
 * Cast-based methods throw on enumeration if an element has another type, while OfType-based ones
 * silently skip such elements. Results are lazy LINQ sequences, evaluated against the graph's
 * state at enumeration time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;

namespace Cyravex.Business.SelectionTool.Model
{
	public static class SolutionGraphExtension
	{
		public static bool Exists (this ISolutionGraph graph, INode identifiable)
		{
			if (null == identifiable)
				throw new ArgumentNullException ("identifiable");

			return graph.ExistsNode (identifiable);
		}

		public static bool Exists (this ISolutionGraph graph, Func<Identifiable, bool> predicate)
		{
			if (predicate == null)
				throw new ArgumentNullException ("predicate");

			// A node that is not an Identifiable reaches the predicate as null, so the predicate
			// must tolerate null.
			return graph.Nodes.Any (n => predicate (n as Identifiable));
		}

		public static bool Exists(this ISolutionGraph graph, IdentifiableAssociation association)
		{
			if (null == association)
				throw new ArgumentNullException("association");

			return graph.ExistsEdge(association);
		}

		[Obsolete ("ExistsEdge verwenden")]
		public static bool ExistsDirectedAssociation (this ISolutionGraph graph, Identifiable source, Identifiable target)
		{
			if (null == source)
				throw new ArgumentNullException ("source");
			if (null == target)
				throw new ArgumentNullException ("target");

			return graph.ExistsDirectedEdge (source, target);
		}

		public static IEnumerable<IdentifiableAssociation> GetAssociations (this ISolutionGraph graph, Identifiable a, Identifiable b)
		{
			if (null == a)
				throw new ArgumentNullException ("a");
			if (null == b)
				throw new ArgumentNullException ("b");

			// Cast throws InvalidCastException during enumeration if any returned edge is not an
			// IdentifiableAssociation.
			return graph.GetEdges (a, b).Cast<IdentifiableAssociation> ();
		}

		public static IEnumerable<T> GetChildren<T> (this ISolutionGraph graph, Identifiable parent, bool includeOrderOnly = false) where T : Identifiable
		{
			if (null == parent)
				throw new ArgumentNullException ("parent");

			// Unlike GetDirectChildren, this walks the whole reachable set breadth-first, so
			// grandchildren and deeper descendants are included.
			return Search.BreathFirst.OutgoingNodes (graph, parent).OfType<T>().Where (node => !includeOrderOnly || !SolutionGraphHelper.IsOrderOnly (node));
		}

		public static IEnumerable<T> GetDirectChildren<T>(this ISolutionGraph graph, Identifiable parent, bool includeOrderOnly = false) where T : Identifiable
		{
			if (null == parent)
				throw new ArgumentNullException("parent");

			// Only nodes one outgoing edge away from parent are returned.
			return graph.GetNodesFromOutgoingEdges<T>(parent).Where(node => !includeOrderOnly || !SolutionGraphHelper.IsOrderOnly(node));
		}

		public static T GetIdentifiable<T> (this ISolutionGraph graph, string id) where T : Identifiable
		{
			if (string.IsNullOrEmpty (id))
				throw new ArgumentNullException ("id");

			// Returns null both when no node has this id and when the node is of another type than
			// T.
			var n = graph.GetNode (id);
			if (!(n is T))
				return null;

			return n as T;
		}

		public static IEnumerable<IdentifiableAssociation> GetIdentifiableAssociations (this ISolutionGraph graph)
		{
			// Throws on enumeration as soon as an edge of another type is reached; the OfType
			// overload below skips such edges instead.
			return graph.Edges.Cast<IdentifiableAssociation> ();
		}

		public static IEnumerable<IdentifiableAssociation> GetIdentifiableAssociations (this ISolutionGraph graph, Func<IdentifiableAssociation, bool> predicate)
		{
			if (predicate == null)
				throw new ArgumentNullException ("predicate");

			return GetIdentifiableAssociations (graph).Where (predicate);
		}

		public static IEnumerable<T> GetIdentifiableAssociations<T> (this ISolutionGraph graph) where T : IdentifiableAssociation
		{
			return GetIdentifiableAssociations (graph).OfType<T> ();
		}

		public static IEnumerable<Identifiable> GetIdentifiables (this ISolutionGraph graph)
		{
			return graph.Nodes.OfType<Identifiable> ();
		}

		public static IEnumerable<T> GetIdentifiableAssociations<T> (this ISolutionGraph graph, IEnumerable<string> businessIds)
		{
			// Any lookup result that is not a T, null included, is dropped, so the output can be
			// shorter than businessIds.
			return businessIds.Select (businessId => graph.GetEdge (businessId)).OfType<T> ();
		}

		public static IEnumerable<T> GetIdentifiables<T> (this ISolutionGraph graph, IEnumerable<string> businessIds)
		{
			return businessIds.Select (businessId => graph.GetNode (businessId)).OfType<T> ();
		}

		public static IEnumerable<Identifiable> GetIdentifiables (this ISolutionGraph graph, Func<Identifiable, bool> predicate)
		{
			if (predicate == null)
				throw new ArgumentNullException ("predicate");

			return GetIdentifiables (graph).Where (predicate);
		}

		public static IEnumerable<T> GetIdentifiables<T> (this ISolutionGraph graph) where T : Identifiable
		{
			return GetIdentifiables (graph).OfType<T> ();
		}

		public static IEnumerable<IdentifiableAssociation> GetOutgoingAssociations (this ISolutionGraph graph, Identifiable identifiable)
		{
			if (null == identifiable)
				throw new ArgumentNullException ("identifiable");

			return graph.GetOutgoingEdges (identifiable).Cast<IdentifiableAssociation> ();
		}

		public static Identifiable GetParent (this ISolutionGraph graph, Identifiable child)
		{
			if (null == child)
				throw new ArgumentNullException ("child");

			Search.BreathFirst.IncomingNodes (graph, child).FirstOrDefault ();
			// Takes the first node reached over an incoming edge, skipping the child itself so a
			// self-loop is never reported as its parent.
			return graph.GetNodesFromIncomingEdges (child).OfType<Identifiable> ().FirstOrDefault (node => node != child);
		}

		public static T GetParent<T> (this ISolutionGraph graph, IIdentifiable<string> child) where T : Identifiable
		{
			// Dispatches on the runtime type; any other IIdentifiable yields null.
			Identifiable i = child as Identifiable;
			if (null != i)
				return GetParent<T> (graph, i);

			IdentifiableAssociation a = child as IdentifiableAssociation;
			if (null != a)
				return GetParent<T> (graph, a);

			return null;
		}

		public static T GetParent<T> (this ISolutionGraph graph, Identifiable child) where T : Identifiable
		{
			return GraphExtensions.GetParent<T> (graph, (INode)child);
		}

		public static T GetParent<T> (this ISolutionGraph graph, IdentifiableAssociation association) where T : Identifiable
		{
			// An association's source counts as its parent when it already has the requested type;
			// otherwise the generic graph lookup is used.
			if (association.Source is T)
				return association.Source as T;
			return GraphExtensions.GetParent<T> (graph, (IEdge)association);
		}

		public static IEnumerable<T> GetParents<T> (this ISolutionGraph graph, Identifiable child) where T : Identifiable
		{
			if (null == child)
				throw new ArgumentNullException ("child");

			// Returns every ancestor reachable backwards, in breadth-first order, filtered to T.
			return Search.BreathFirst.IncomingNodes (graph, child).OfType<T> ();
		}
	}
}
