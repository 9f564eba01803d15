using Cyravex.Graph;

namespace Cyravex.FrameworkExtension.Graph
{
	/// <summary>
	/// Wires an edge into, or out of, both of its end nodes.
	/// </summary>
	public static class NodeHelper
	{
		#region METHODS

		/// <summary>
		/// Source and Target must be set; a self-loop is held once.
		/// </summary>
		public static void AddEdge(IXEdge edge)
		{
			edge.Source.AddEdge(edge);
			edge.Target.AddEdge(edge);
		}

		/// <summary>
		/// The edge is removed from each end only if it matches the aggregation, or the aggregation is All.
		/// </summary>
		public static void RemoveEdge(IXEdge edge, AggregationType aggregation)
		{
			edge.Source.RemoveEdge(aggregation, edge);
			edge.Target.RemoveEdge(aggregation, edge);
		}

		#endregion
	}
}
