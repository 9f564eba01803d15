using System.Linq;
using Cyravex.Graph;

namespace Cyravex.FrameworkExtension.Graph
{
	/// <summary>
	/// Moves nodes and rewires edges between graphs.
	/// </summary>
	public static class XGraphHelper
	{
		#region METHODS

		/// <summary>
		/// Moves the nodes of source, with their edges, into target in place of target's nodes, so
		/// references to the target instance stay valid; source is left empty.
		/// </summary>
		public static void Replace(IXGraph source, IXGraph target)
		{
			var nodes = source.Nodes.ToList();
			((XGraph) source).ClearWithoutDisposingNodes();
			((XGraph) target).ClearWithoutDisposingNodes();
			foreach (var node in nodes)
			{
				((XGraph) target).InternalAddNode(node, false);
			}
		}

		/// <summary>
		/// Unwires the edge from its target, points it at the new target, which the graph takes in
		/// if it lacks it, and wires it in there.
		/// </summary>
		public static void ReplaceEdgeTarget(IXGraph graph, IXEdge edge, IXNode newTarget)
		{
			edge.Target.RemoveEdge(AggregationType.All, edge);
			edge.Target = newTarget;
			graph.AddNode(newTarget);
			newTarget.AddEdge(edge);
		}

		#endregion
	}
}
