using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;

namespace Cyravex.FrameworkExtension.Graph
{
	/// <summary>
	/// Graph whose nodes hold their own edges. An edge belongs to the graph while both of its ends
	/// are nodes of the graph, so edges wired through <see cref="NodeHelper"/> show up here too.
	/// </summary>
	[Serializable]
	public class XGraph : IXGraph, ISerializable, IDeserializationCallback
	{
		#region FIELDS

		private readonly ObservableCollection<IXNode> _nodes = new ObservableCollection<IXNode>();

		/// <summary>
		/// The same nodes by reference, so a node whose id changes while in the graph stays found.
		/// </summary>
		private readonly HashSet<IXNode> _members = new HashSet<IXNode>(new ReferenceComparer());

		/// <summary>
		/// Nodes read by the deserialization constructor, added once deserialization is done.
		/// </summary>
		private IXNode[] _deserializedNodes;

		#endregion


		#region CONSTRUCTORS

		public XGraph()
		{
			_nodes.CollectionChanged += OnNodesCollectionChanged;
		}

		protected XGraph(SerializationInfo info, StreamingContext context)
			: this()
		{
			if (info == null)
				throw new ArgumentNullException("info");
			_deserializedNodes = (IXNode[]) info.GetValue("Nodes", typeof(IXNode[]));
		}

		#endregion


		#region EVENTS

		[field: NonSerialized]
		public event ObjectChangedEventHandler ObjectChanged;

		#endregion


		#region PROPERTIES

		/// <summary>
		/// Each edge is listed once, at its source node.
		/// </summary>
		public IEnumerable<IXEdge> Edges
		{
			get { return _nodes.SelectMany(node => node.Edges.Where(e => ReferenceEquals(node, e.Source) && IsMember(e.Target))); }
		}

		public IEnumerable<IXNode> Nodes
		{
			get { return _nodes; }
		}

		public int NodesCount
		{
			get { return _nodes.Count; }
		}

		public bool RaiseAggregatesObjectChanged { get; set; }

		/// <summary>
		/// Nodes that no edge from another node of this graph points to, in graph order.
		/// </summary>
		public IEnumerable<IXNode> RootNodes
		{
			get { return _nodes.Where(IsRootNode); }
		}

		#endregion


		#region METHODS

		/// <summary>
		/// Wires each edge into its two end nodes; the ends are not added to the graph.
		/// </summary>
		public void AddEdge(params IXEdge[] edges)
		{
			if (edges == null)
				throw new ArgumentNullException("edges");
			foreach (var edge in edges)
			{
				NodeHelper.AddEdge(edge);
			}
		}

		public void AddEdge(IXEdge edge)
		{
			AddEdge(new[] { edge });
		}

		public void AddNode(IXNode node)
		{
			InternalAddNode(node, true);
		}

		/// <summary>
		/// Adds the ends of each edge that the graph lacks and wires the edge into them.
		/// </summary>
		public void AddNode(params IXEdge[] edges)
		{
			if (edges == null)
				throw new ArgumentNullException("edges");
			foreach (var edge in edges)
			{
				InternalAddNode(edge.Source, true);
				InternalAddNode(edge.Target, true);
				NodeHelper.AddEdge(edge);
			}
		}

		public void AddNode(IXNode parentNode, IXNode node)
		{
			AddNode(new XEdge { Source = parentNode, Target = node });
		}

		/// <summary>
		/// Adds the root node and every node reached from it over outgoing edges of the aggregation
		/// that pass the predicate.
		/// </summary>
		public void AddObjectGraph(IXNode rootNode, AggregationType aggregation = AggregationType.All, Func<IXEdge, bool> predicate = null)
		{
			if (rootNode == null)
				throw new ArgumentNullException("rootNode");
			var reached = new HashSet<IXNode>(new ReferenceComparer()) { rootNode };
			var pending = new Queue<IXNode>(reached);
			while (pending.Count > 0)
			{
				var node = pending.Dequeue();
				InternalAddNode(node, true);
				foreach (var edge in node.GetOutgoingEdges(aggregation).Where(predicate ?? (e => true)))
				{
					if (reached.Add(edge.Target))
					{
						pending.Enqueue(edge.Target);
					}
				}
			}
		}

		public void AddObjectGraph(IXEdge edge, AggregationType aggregation = AggregationType.All, Func<IXEdge, bool> predicate = null)
		{
			if (edge == null)
				throw new ArgumentNullException("edge");
			AddNode(edge);
			AddObjectGraph(edge.Target, aggregation, predicate);
		}

		/// <summary>
		/// Inserted first, so it leads <see cref="RootNodes"/>.
		/// </summary>
		public void AddRootNode(IXNode node)
		{
			InsertNode(0, node, true);
		}

		public void AddSubGraph(IXGraph subGraph, IXEdge edge)
		{
			if (subGraph == null)
				throw new ArgumentNullException("subGraph");
			if (edge == null)
				throw new ArgumentNullException("edge");
			AddNodes(subGraph);
			AddNode(edge);
		}

		/// <summary>
		/// Each root node of the subgraph gets an edge from <paramref name="node"/>, made by the factory.
		/// </summary>
		public void AddSubGraph(AbstractGraphFactory<IXGraph, IXNode, IXEdge> factory, IXGraph subGraph, IXNode node)
		{
			if (factory == null)
				throw new ArgumentNullException("factory");
			if (subGraph == null)
				throw new ArgumentNullException("subGraph");
			if (node == null)
				throw new ArgumentNullException("node");
			var roots = subGraph.RootNodes.ToList();
			AddNodes(subGraph);
			foreach (var root in roots)
			{
				AddNode(factory.CreateEdge(node, root));
			}
		}

		/// <summary>
		/// Adds the subgraph without <paramref name="source"/>; the edges at <paramref name="source"/> are
		/// moved to <paramref name="target"/>.
		/// </summary>
		public void AddSubGraphToNodeByReplacingSourceNode(IXGraph subGraph, IXNode source, IXNode target)
		{
			if (subGraph == null)
				throw new ArgumentNullException("subGraph");
			if (source == null)
				throw new ArgumentNullException("source");
			if (target == null)
				throw new ArgumentNullException("target");
			foreach (var node in subGraph.Nodes.Where(n => !n.Equals(source)).ToList())
			{
				InternalAddNode(node, true);
			}
			foreach (var edge in source.Edges.ToList())
			{
				source.RemoveEdge(AggregationType.All, edge);
				if (source.Equals(edge.Source))
					edge.Source = target;
				if (source.Equals(edge.Target))
					edge.Target = target;
				target.AddEdge(edge);
			}
		}

		/// <summary>
		/// The new id must not be held by another node of the graph.
		/// </summary>
		public void ChangeId(IXNode node, string newId)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (!ExistsNode(node))
				throw new GraphException("node does not exist");
			if (GetNode(newId) != null)
				throw new GraphException("id exists");
			node.Id = newId;
		}

		/// <summary>
		/// Empties the graph and disposes its nodes, which drops their edges.
		/// </summary>
		public void Clear()
		{
			var nodes = _nodes.ToList();
			ClearWithoutDisposingNodes();
			foreach (var node in nodes.OfType<XNode>())
			{
				node.Dispose();
			}
		}

		/// <summary>
		/// Empties the graph; the nodes keep their edges and can be added again.
		/// </summary>
		public void ClearWithoutDisposingNodes()
		{
			foreach (var node in _nodes)
			{
				node.ObjectChanged -= OnNodeObjectChanged;
			}
			_members.Clear();
			_nodes.Clear();
		}

		public IXGraph CreateSubGraphFromOutgoingEdges(IXNode node)
		{
			return new XGraphFactory().CreateSubGraphFromOutgoingEdges(this, node);
		}

		public IXGraph CreateSubGraphFromOutgoingEdges(IXGraph graph, IXNode node)
		{
			return new XGraphFactory().CreateSubGraphFromOutgoingEdges(this, graph, node);
		}

		public bool ExistsDirectedEdge(IXNode source, IXNode target)
		{
			return GetOutgoingEdges(source, AggregationType.All).Any(e => target.Equals(e.Target));
		}

		public bool ExistsEdge(IXEdge edge)
		{
			return edge != null && IsMember(edge.Source) && IsMember(edge.Target) && edge.Source.Edges.Contains(edge);
		}

		public bool ExistsEdge(IXNode node1, IXNode node2)
		{
			return GetEdges(node1, node2).Any();
		}

		public bool ExistsNode(IXNode node)
		{
			return _nodes.Contains(node);
		}

		public IXEdge GetEdge(string id)
		{
			return Edges.FirstOrDefault(e => e.Id == id);
		}

		/// <summary>
		/// Edges of this graph between the two nodes in either direction.
		/// </summary>
		public IEnumerable<IXEdge> GetEdges(IXNode node1, IXNode node2)
		{
			if (node1 == null)
				throw new ArgumentNullException("node1");
			if (node2 == null)
				throw new ArgumentNullException("node2");
			return node1.Edges.Where(e => IsMember(e.Source) && IsMember(e.Target)
				&& (node1.Equals(e.Source) && node2.Equals(e.Target) || node2.Equals(e.Source) && node1.Equals(e.Target)));
		}

		public IEnumerable<IXEdge> GetIncomingEdges(IXNode node, AggregationType aggregation = AggregationType.Composite)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			return node.Edges.Where(e => node.Equals(e.Target) && IsMember(e.Source) && e.IsOfAggregation(aggregation));
		}

		public IXNode GetNode(string id)
		{
			return _nodes.FirstOrDefault(n => n.Id == id);
		}

		public IEnumerable<IXNode> GetNodesFromIncomingEdges(IXNode node, AggregationType aggregation = AggregationType.Composite, Func<IXEdge, bool> predicate = null)
		{
			return GetIncomingEdges(node, aggregation).Where(predicate ?? (e => true)).Select(e => e.Source);
		}

		public IEnumerable<T> GetNodesFromIncomingEdges<T>(IXNode node, AggregationType aggregation = AggregationType.Composite, Func<IXEdge, bool> predicate = null)
			where T : class, IXNode
		{
			return GetNodesFromIncomingEdges(node, aggregation, predicate).OfType<T>();
		}

		public IEnumerable<IXNode> GetNodesFromOutgoingEdges(IXNode node, AggregationType aggregation = AggregationType.Composite, Func<IXEdge, bool> predicate = null)
		{
			return GetOutgoingEdges(node, aggregation).Where(predicate ?? (e => true)).Select(e => e.Target);
		}

		public IEnumerable<T> GetNodesFromOutgoingEdges<T>(IXNode node, AggregationType aggregation = AggregationType.Composite, Func<IXEdge, bool> predicate = null)
			where T : class, IXNode
		{
			return GetNodesFromOutgoingEdges(node, aggregation, predicate).OfType<T>();
		}

		public IEnumerable<IXEdge> GetOutgoingEdges(IXNode node, AggregationType aggregation = AggregationType.Composite)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			return node.Edges.Where(e => node.Equals(e.Source) && IsMember(e.Target) && e.IsOfAggregation(aggregation));
		}

		/// <summary>
		/// Only an edge from a node of this graph makes a node a child.
		/// </summary>
		public bool IsRootNode(INode node)
		{
			var xNode = node as IXNode;
			return xNode != null && !xNode.Edges.Any(e => xNode.Equals(e.Target) && IsMember(e.Source));
		}

		/// <summary>
		/// Adds the node at the end; with <paramref name="checkExistence"/> a node the graph already
		/// holds is skipped, without it the caller vouches that the node is new.
		/// </summary>
		protected internal void InternalAddNode(IXNode node, bool checkExistence)
		{
			InsertNode(_nodes.Count, node, checkExistence);
		}

		/// <summary>
		/// Unwires each edge from both of its end nodes.
		/// </summary>
		public void RemoveEdge(params IXEdge[] edges)
		{
			RemoveEdges(edges);
		}

		public void RemoveEdges(IEnumerable<IXEdge> edges)
		{
			if (edges == null)
				throw new ArgumentNullException("edges");
			foreach (var edge in edges.ToList())
			{
				NodeHelper.RemoveEdge(edge, AggregationType.All);
			}
		}

		public void RemoveEdges(IXNode node1, IXNode node2, Func<IXEdge, bool> predicate)
		{
			if (predicate == null)
				throw new ArgumentNullException("predicate");
			RemoveEdges(GetEdges(node1, node2).Where(predicate));
		}

		/// <summary>
		/// Removes the node and every edge at it.
		/// </summary>
		/// <exception cref="GraphException">The node is not in the graph.</exception>
		public void RemoveNode(IXNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (!ExistsNode(node))
				throw new GraphException("node does not exist");
			UncheckedRemoveNode(node);
		}

		public void RemoveNodes(IEnumerable<IXNode> nodes)
		{
			if (nodes == null)
				throw new ArgumentNullException("nodes");
			foreach (var node in nodes.ToList())
			{
				RemoveNode(node);
			}
		}

		public void UncheckedRemoveNode(IXNode node)
		{
			var index = _nodes.IndexOf(node);
			if (index < 0)
				return;
			var member = _nodes[index];
			RemoveEdges(member.Edges);
			member.ObjectChanged -= OnNodeObjectChanged;
			_members.Remove(member);
			_nodes.RemoveAt(index);
		}

		private void AddNodes(IXGraph graph)
		{
			foreach (var node in graph.Nodes.ToList())
			{
				InternalAddNode(node, true);
			}
		}

		private void InsertNode(int index, IXNode node, bool checkExistence)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (checkExistence && ExistsNode(node))
				return;
			node.ObjectChanged += OnNodeObjectChanged;
			_members.Add(node);
			_nodes.Insert(index, node);
		}

		private bool IsMember(IXNode node)
		{
			return node != null && _members.Contains(node);
		}

		#endregion


		#region SEARCH

		public IEnumerable<IXNode> SearchBreathFirstIncoming(IXNode start, IXNode end = null)
		{
			return Search<IXGraph, IXNode, IXEdge>.BreathFirst.IncomingNodes(this, start, end);
		}

		public IEnumerable<IXNode> SearchBreathFirstIncoming(IXNode start, Func<IXEdge, bool> edgePredicate)
		{
			return Search<IXGraph, IXNode, IXEdge>.BreathFirst.IncomingNodes(this, start, edgePredicate);
		}

		public IEnumerable<IXNode> SearchBreathFirstIncoming(IXNode start, IXNode end, Func<IXEdge, bool> edgePredicate)
		{
			return Search<IXGraph, IXNode, IXEdge>.BreathFirst.IncomingNodes(this, start, end, AggregationType.Composite, edgePredicate);
		}

		public IEnumerable<IXEdge> SearchBreathFirstIncomingEdges(IXNode start, IXNode end = null)
		{
			return Search<IXGraph, IXNode, IXEdge>.BreathFirst.IncomingEdges(this, start, end);
		}

		public IEnumerable<IXEdge> SearchBreathFirstIncomingEdges(IXNode start, IXNode end, Func<IXEdge, bool> predicate)
		{
			return Search<IXGraph, IXNode, IXEdge>.BreathFirst.IncomingEdges(this, start, end, AggregationType.Composite, predicate);
		}

		public IEnumerable<IXNode> SearchBreathFirstOutgoing(IXNode start)
		{
			return Search<IXGraph, IXNode, IXEdge>.BreathFirst.OutgoingNodes(this, start);
		}

		public IEnumerable<IXEdge> SearchBreathFirstOutgoingEdges(IXNode start, IXNode end = null)
		{
			return Search<IXGraph, IXNode, IXEdge>.BreathFirst.OutgoingEdges(this, start, end);
		}

		public IEnumerable<IXNode> SearchDepthFirstIncoming(IXNode start, IXNode end = null)
		{
			return Search<IXGraph, IXNode, IXEdge>.DepthFirst.IncomingNodes(this, start, end);
		}

		public IEnumerable<IXNode> SearchDepthFirstOutgoing(IXNode start, IXNode end = null)
		{
			return Search<IXGraph, IXNode, IXEdge>.DepthFirst.OutgoingNodes(this, start, end);
		}

		#endregion


		#region NOTIFICATION

		protected virtual void OnObjectChanged(object sender, ObjectChangedEventArgs e)
		{
			var handler = ObjectChanged;
			if (handler != null)
				handler(sender, e);
		}

		/// <summary>
		/// A change of a node, its edges included, is passed on with the node as sender, and only
		/// while RaiseAggregatesObjectChanged is set.
		/// </summary>
		private void OnNodeObjectChanged(object sender, ObjectChangedEventArgs e)
		{
			if (RaiseAggregatesObjectChanged)
				OnObjectChanged(sender, e);
		}

		private void OnNodesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnObjectChanged(this, new ObjectChangedEventArgs(this, Nodes, e));
		}

		#endregion


		#region INTERFACE ICloneableAndUpdateable

		/// <summary>
		/// A new graph with copies of the nodes and edges; the copies keep their ids.
		/// </summary>
		public virtual object Clone()
		{
			return new XGraphFactory().CloneGraph(this, new XGraph());
		}

		/// <summary>
		/// Replaces the content with copies of the given graph's nodes and edges.
		/// </summary>
		public virtual void Update(object obj)
		{
			var graph = obj as IXGraph;
			if (graph == null)
				throw new ArgumentException("obj is not of type IXGraph");
			new XGraphFactory().CloneGraph(graph, this);
		}

		#endregion


		#region SERIALIZATION

		/// <summary>
		/// The edges travel inside their nodes.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Nodes", _nodes.ToArray());
		}

		void IDeserializationCallback.OnDeserialization(object sender)
		{
			if (_deserializedNodes == null)
				return;
			foreach (var node in _deserializedNodes)
			{
				InternalAddNode(node, false);
			}
			_deserializedNodes = null;
		}

		#endregion


		private sealed class ReferenceComparer : IEqualityComparer<IXNode>
		{
			public bool Equals(IXNode x, IXNode y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(IXNode obj)
			{
				return RuntimeHelpers.GetHashCode(obj);
			}
		}
	}
}
