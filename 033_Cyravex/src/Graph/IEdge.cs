using System;
using System.Collections.Generic;
using Cyravex.ComponentModel;

namespace Cyravex.Graph
{
	/// <summary>
	/// Defines an undirected graph edge. 
	/// </summary>
	[CLSCompliant(false)]
	public interface IEdge : IEdge<INode>
	{
	}

	/// <summary>
	/// Defines a directed graph edge.
	/// </summary>
	/// <typeparam name="TNode">An <see cref="INode"/> based type.</typeparam>
	[CLSCompliant(false)]
	public partial interface IEdge<TNode> : IGraphElement where TNode : INode
	{
		#region Properties
		/// <summary>
		/// Gets the classification of the aggregation.
		/// </summary>
		[Persistent()]
		AggregationType Aggregation { get; set; }

		/// <summary>
		/// Gets or sets the target node.
		/// </summary>
		[Persistent("Id")]
		TNode Target { get; set; }

		/// <summary>
		/// Gets or sets the source node.
		/// </summary>
		[Persistent("Id")]
		TNode Source { get; set; }

		/// <summary>
		/// Gets the source and target nodes of this edge.
		/// </summary>
		IEnumerable<TNode> Nodes { get; }
		#endregion

	}

	/// <summary>
	/// Defines the different types of aggregation. 
	/// </summary>
	[Flags]
	public enum AggregationType
	{
		/// <summary>
		/// Defines an invalid value.
		/// </summary>
		None = 0,
		/// <summary>
		///  Defines a composite aggregatio, where instances of parts live and die within instance of the parent.
		/// </summary>
		Composite = 1,
		/// <summary>
		///  Defines a shared aggregation, where instances of parts are destroying with parent instances but still can live on.
		/// </summary>
		Shared = 2,
		/// <summary>
		///  Defines a generic value to resemble all possible aggregation.
		/// </summary>
		All = ~0,
		/// <summary>
		///  Defines a container aggregation, whose parts are shared by reference and are not walked as part of their container.
		/// </summary>
		Container = 4,
		/// <summary>
		///  Defines an association, whose target is only referenced and is not walked as part of its source.
		/// </summary>
		Association = 8,
	}
}
