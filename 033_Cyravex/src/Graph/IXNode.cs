using System.Collections.Generic;
using Cyravex.Collections;
using Cyravex.Collections.Specialized;
using Cyravex.Graph;

namespace Cyravex.Graph
{
	/// <summary>
	/// Represents a node in a graph which allows only bidirectional edges
	/// </summary>
	public interface IXNode : INode, IClearable
	{
		/// <summary>
		/// Gets all <see cref="IXEdge"/>s of this node
		/// </summary>
		IEnumerable<IXEdge> Edges { get; }

		/// <summary>
		/// Adds the specified <paramref name="edges"/> to this <see cref="IXNode"/>.
		/// </summary>
		/// <param name="edges"></param>
		/// <returns>True if all edges where added; otherwise false.</returns>
		bool AddEdge(params IXEdge[] edges);

		/// <summary>
		/// Gets all incoming <see cref="IXEdge"/>s.
		/// </summary>
		/// <param name="aggregation"></param>
		/// <returns></returns>
		IEnumerable<IXEdge> GetIncomingEdges(AggregationType aggregation = AggregationType.Composite);

		/// <summary>
		/// Gets all outgoing <see cref="IXEdge"/>s.
		/// </summary>
		/// <param name="aggregation"></param>
		/// <returns></returns>
		IEnumerable<IXEdge> GetOutgoingEdges(AggregationType aggregation = AggregationType.Composite);

		/// <summary>
		/// Removes all specified <paramref name="edges"/> regarding the specified <paramref name="aggregation"/> type.
		/// </summary>
		/// <param name="aggregation"></param>
		/// <param name="edges"></param>
		/// <returns>True if all edges could be removed; otherwise false.</returns>
		bool RemoveEdge(AggregationType aggregation = AggregationType.Composite, params IXEdge[] edges);

		/// <summary>
		/// Adds an edge which is not checked for duplicates.
		/// </summary>
		/// <param name="edge"></param>
		void UncheckedAddEdge(IXEdge edge);
	}
}
