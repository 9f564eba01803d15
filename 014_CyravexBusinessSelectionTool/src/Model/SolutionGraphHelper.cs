/*
 * Static helpers that change the shape of a solution graph: cloning it, cutting out a subgraph,
 * renaming a node, removing nodes or edges, and ranking node types. CreateSubGraph and
 * GetSolutionTree build on the extension queries in SolutionGraphExtension. The bulk Remove
 * overloads copy their input before removing so that a sequence read from the graph itself can be
 * passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model
{
	public class SolutionGraphHelper
	{
		/// <summary>
		/// Fixed rank for each node type, looked up by exact type by both GetIdentifiableRanking
		/// overloads.
		/// </summary>
		public static IEnumerable<KeyValuePair<Type, IdentifiableRank>> IdentifiableRanking
		{
			get
			{
				yield return new KeyValuePair<Type, IdentifiableRank>(typeof(Solution), IdentifiableRank.Solution);
				yield return new KeyValuePair<Type, IdentifiableRank>(typeof(Project), IdentifiableRank.Project);
				yield return new KeyValuePair<Type, IdentifiableRank>(typeof(Device), IdentifiableRank.Device);
				yield return new KeyValuePair<Type, IdentifiableRank>(typeof(OrderDelta), IdentifiableRank.OrderDelta);
				yield return new KeyValuePair<Type, IdentifiableRank>(typeof(Rack), IdentifiableRank.Rack);
				yield return new KeyValuePair<Type, IdentifiableRank>(typeof(Module), IdentifiableRank.Module);
				yield return new KeyValuePair<Type, IdentifiableRank>(typeof(Accessory), IdentifiableRank.Accessory);
			}
		}

		public static void ChangedBusinessId(ISolutionGraph graph, Identifiable identifiable, string newId)
		{
			if (graph == null)
				throw new ArgumentNullException("graph");

			if (null == identifiable)
				throw new ArgumentNullException("identifiable");

			if (string.IsNullOrEmpty(newId))
				throw new ArgumentNullException("newId");

			// An unchanged id is a no-op, so graph.ChangeId is called only for a real rename.
			if (identifiable.Id == newId)
				return;

			graph.ChangeId(identifiable, newId);
		}

		public static ISolutionGraph CloneGraph(ISolutionGraph graph)
		{
			var newGraph = (new SolutionGraphFactory ()).CreateGraph ();
			// The change-raising flag is switched on before the copy, so it is already set while
			// nodes are copied in.
			newGraph.RaiseAggregatesObjectChanged = true;
			(new GraphFactory ()).CloneGraph (graph, newGraph);

			return (ISolutionGraph)newGraph;
		}

		public static ISolutionGraph CreateSubGraph ( ISolutionGraph solutionGraph, Identifiable identifiable)
		{
			ISolutionGraph subGraph = SolutionFactory.CreateGraph ();
			GraphFactory factory = new GraphFactory ();
			factory.CreateSubGraphFromOutgoingEdges(solutionGraph, subGraph, identifiable);

			// Network nodes are dropped from the copy unless the subgraph is rooted at a Network.
			if (!(identifiable is Model.Network.Network))
				subGraph.RemoveNodes (subGraph.GetIdentifiables<Model.Network.Network>().Distinct());

			//.... Hack für dangling edges
			List<IdentifiableAssociation> danglingEdges = subGraph.GetIdentifiableAssociations((edge) => IsDanglingEdge(subGraph, edge)).ToList();
			// The list is built before removal so the graph is not changed while its edges are
			// enumerated; it holds edges whose source or target no longer exists, for example
			// edges left by the Network removal above.
			subGraph.RemoveEdges(danglingEdges);

			return subGraph;
		}

		private static bool IsDanglingEdge ( ISolutionGraph subGraph, IdentifiableAssociation edge )
		{
			return !subGraph.ExistsIdentifiable ( edge.Source ) || !subGraph.ExistsIdentifiable ( edge.Target );
		}

		public static IdentifiableRank GetIdentifiableRanking<T>() where T : Identifiable
		{
			Type target = typeof(T);

			// The match is on the exact type, so an unlisted type or a subclass of a listed one
			// makes First throw InvalidOperationException.
			KeyValuePair<Type, IdentifiableRank> pair = IdentifiableRanking.First ( r => r.Key == target );

			return pair.Value;
		}

		public static IdentifiableRank GetIdentifiableRanking(Identifiable identifiable)
		{
			if (null == identifiable)
				throw new ArgumentNullException("identifiable");

			Type target = identifiable.GetType ();

			KeyValuePair<Type, IdentifiableRank> pair = IdentifiableRanking.First(r => r.Key == target);

			return pair.Value;
		}

		public static IEnumerable<Identifiable> GetSolutionTree (ISolutionGraph solutionGraph, Identifiable child)
		{
			if (null == solutionGraph)
				throw new ArgumentNullException ("solutionGraph");

			if (null == child)
				throw new ArgumentNullException ("child");

			List<Identifiable> parents = new List<Identifiable> ();
			Identifiable p = child;
			while (null != p)
			{
				parents.Add (p);
				// Climbs one parent per step until GetParent finds none. For a Module under a Rack
				// under a Device with no parent, the list is [Module, Rack, Device] before it is
				// reversed below.
				p = solutionGraph.GetParent (p);
			}
			// Reversing puts the topmost ancestor first and the child last.
			parents.Reverse ();
			return parents;
		}

		public static bool IsEmpty(ISolutionGraph graph)
		{
			if (graph == null)
				throw new ArgumentNullException("graph");

			// A graph counts as empty when it has no Solution node, even if other nodes are
			// present.
			return null == graph.GetSolution();
		}

		public static bool IsOrderOnly(IIdentifiable<string> identifiable)
		{
			Article a = identifiable as Article;
			if (null == a)
				return false;
			// Only the exact string "True" matches; a bool stored under this key, or "true", gives
			// false.
			return a.Properties.GetKeyValue( "OrderOnly") as string == bool.TrueString;
		}

		public static void Remove(ISolutionGraph graph, Identifiable identifiable, bool throwExceptions = true)
		{
			if (null == identifiable)
				throw new ArgumentNullException("identifiable");

			// Missing nodes either throw GraphException or are skipped, depending on
			// throwExceptions.
			if (!graph.Exists (identifiable))
			{
				if (throwExceptions)
					throw new GraphException("node does not exist");

				return;
			}

			graph.Remove(identifiable);
		}

		public static void Remove(ISolutionGraph graph, IEnumerable<Identifiable> identifiables)
		{
			// Nodes that are already gone, for example removed along with an earlier one, are
			// skipped without an error.
			foreach (var id in identifiables.ToList())
				Remove(graph, id, throwExceptions: false);
		}

		public static void Remove(ISolutionGraph graph, IdentifiableAssociation association)
		{
			graph.RemoveEdges(new IdentifiableAssociation[] { association });
		}


		public static void Remove(ISolutionGraph graph, IEnumerable<IdentifiableAssociation> associations)
		{
			foreach (var a in associations.ToList())
				Remove(graph, a);
		}
	}
}
