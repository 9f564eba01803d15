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
		/// <summary>
		///  Defines a hard aggregation, the kind every connection has.
		/// </summary>
		Hard = 0x10,
		/// <summary>
		///  Matches every kind of aggregation (composite, unaggregated, shared, container, hard) but not a plain association.
		/// </summary>
		Aggregation = 0x20,
		/// <summary>
		///  Matches the edges by which a node aggregates another: every kind of aggregation, as <see cref="Aggregation"/>.
		/// </summary>
		Aggregates = 0x40,
		/// <summary>
		///  Matches an edge of any aggregation, as <see cref="All"/>.
		/// </summary>
		Any = 0x80,
		/// <summary>
		///  Matches every edge, whatever the kind and direction of its aggregation.
		/// </summary>
		UnDirected = 0x100,
		/// <summary>
		///  Matches every edge, each edge referencing its target.
		/// </summary>
		REFERENCE = 0x200,
		/// <summary>
		///  Matches a composition, where a part has a single parent: composite and unaggregated edges, as <see cref="Composite"/>.
		/// </summary>
		SingularComposition = 0x400,
		/// <summary>
		///  Matches the edges a part is contained by: composite, unaggregated and container edges.
		/// </summary>
		ContainedBy = 0x800,
		/// <summary>
		///  Matches only edges set to <see cref="Composite"/>, not unaggregated ones.
		/// </summary>
		Strict = 0x1000,
		/// <summary>
		///  Matches the structure edges: composite and unaggregated edges, as <see cref="Composite"/>.
		/// </summary>
		Structure = 0x2000,
		/// <summary>
		///  Matches every edge, so that a search follows everything.
		/// </summary>
		Recursive = 0x4000,
		/// <summary>
		///  Matches the edges to direct parts: composite and unaggregated edges, as <see cref="Composite"/>.
		/// </summary>
		Direct = 0x8000,
		/// <summary>
		///  Matches the links that are not compositions: shared, container, association and hard edges.
		/// </summary>
		Dynamic = 0x10000,
		/// <summary>
		///  Matches every edge other than a composition: shared, container, association and hard edges.
		/// </summary>
		Other = 0x20000,
		/// <summary>
		///  No aggregation is set to filter on: matches every edge.
		/// </summary>
		NotSet = 0x40000,
		/// <summary>
		///  Matches the edges that link a source to a target without owning it: hard (connections) and shared edges.
		/// </summary>
		Source = 0x80000,
		/// <summary>
		///  Matches the edges that hold their target as a part: composite and unaggregated edges, as <see cref="Composite"/>.
		/// </summary>
		Target = 0x100000,
		/// <summary>
		///  Matches the edge from a parent to its part: composite and unaggregated edges, as <see cref="Composite"/>.
		/// </summary>
		Parent = 0x200000,
		/// <summary>
		///  Matches the edges of the design structure: composite and unaggregated edges, as <see cref="Composite"/>.
		/// </summary>
		Design = 0x400000,
	}
}
