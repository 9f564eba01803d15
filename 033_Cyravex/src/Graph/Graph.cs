/*
 * Keeps a directed graph as two observable collections, one of nodes and one of edges, answers
 * neighbour and root queries over them, and hands searches, copying and subgraph extraction to
 * Search and GraphFactory. Each add subscribes the graph to the element's ObjectChanged, and each
 * successful remove unsubscribes it, so element changes are forwarded only while the element is a
 * member. Changes to either collection are reported through ObjectChanged with the graph as
 * sender. Serialization writes both collections as arrays and refills them through AddNode and
 * AddEdge once deserialization has finished.
 */
namespace Cyravex.Graph
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Runtime.Serialization;

    using Cyravex.ComponentModel;
    using Cyravex.Graph.Algorithms;

    /// <summary>
    /// Directed graph holding its nodes and edges in observable collections. An edge may be added
    /// before its ends are set, so every query skips edges whose end is missing.
    /// </summary>
    [Serializable]
    public class Graph : IGraph, ISerializable, IDeserializationCallback
    {
        #region Fields

        /// <summary>
        /// Duplicates are kept out by the Contains checks in AddEdge and AddNode, which compare
        /// with the elements' Equals; an edge's ends are not checked for membership, so an edge can
        /// point at a node the graph does not hold.
        /// </summary>
        readonly ObservableCollection<IEdge> _edges = new ObservableCollection<IEdge>();
        readonly ObservableCollection<INode> _nodes = new ObservableCollection<INode>();

        /// <summary>
        /// Elements read by the deserialization constructor, added once deserialization is done.
        /// </summary>
        [NonSerialized]
        KeyValuePair<INode[], IEdge[]> _deserialized;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Hooks the collection handlers; the deserialization constructor chains here so a restored
        /// graph reports changes the same way.
        /// </summary>
        public Graph()
        {
            _edges.CollectionChanged += OnEdgesCollectionChanged;
            _nodes.CollectionChanged += OnNodesCollectionChanged;
        }

        protected Graph(SerializationInfo info, StreamingContext context)
            : this()
        {
            if (info == null) throw new ArgumentNullException("info");
            // The arrays are only stored here: their elements may not be fully restored while this
            // constructor runs, so they are added later in OnDeserialization. The keys must match
            // those written by GetObjectData.
            _deserialized = new KeyValuePair<INode[], IEdge[]>(
                (INode[])info.GetValue("Nodes", typeof(INode[])), (IEdge[])info.GetValue("Edges", typeof(IEdge[])));
        }

        #endregion // Constructors

        #region Events

        /// <summary>
        /// Not serialized, so a restored graph starts with no subscribers.
        /// </summary>
        [field: NonSerialized]
        public event ObjectChangedEventHandler ObjectChanged;

        #endregion // Events

        #region Properties

        /// <summary>
        /// The observable collection itself, so a caller may cast it to listen to its changes.
        /// </summary>
        public IEnumerable<IEdge> Edges
        {
            get { return _edges; }
        }

        public IEnumerable<INode> Nodes
        {
            get { return _nodes; }
        }

        /// <summary>
        /// Off by default; OnElementObjectChanged reads it on every element change.
        /// </summary>
        public bool RaiseAggregatesObjectChanged { get; set; }

        /// <summary>
        /// Nodes without any incoming edge, in the order they were added.
        /// </summary>
        public IEnumerable<INode> RootNodes
        {
            // Evaluated at each enumeration, so it reflects later changes; adding or removing
            // nodes while this is being enumerated would throw, which is why callers copy it with
            // ToList first.
            get { return _nodes.Where(IsRootNode); }
        }

        #endregion // Properties

        #region Changers

        /// <summary>
        /// An edge already in the graph is not added again.
        /// </summary>
        public void AddEdge(IEdge edge)
        {
            if (edge == null) throw new ArgumentNullException("edge");
            // Returning before subscribing keeps a re-added edge from getting a second handler,
            // which would raise each of its changes twice.
            if (_edges.Contains(edge)) return;

            edge.ObjectChanged += OnElementObjectChanged;
            _edges.Add(edge);
        }

        /// <summary>
        /// A node already in the graph is not added again.
        /// </summary>
        public void AddNode(INode node)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (_nodes.Contains(node)) return;

            node.ObjectChanged += OnElementObjectChanged;
            _nodes.Add(node);
        }

        public void AddSubGraph(IGraph subGraph, IEdge edge)
        {
            if (subGraph == null) throw new ArgumentNullException("subGraph");
            if (edge == null) throw new ArgumentNullException("edge");

            // The edge joins the subgraph: one already in the graph, such as a slot, now leads to its root.
            var root = subGraph.RootNodes.FirstOrDefault();
            // When the subgraph has no root (it is empty, or every node has an incoming edge), the
            // edge keeps its current target. With several roots, only the first in node order is
            // used. The target is set even when the edge is already in the graph.
            AddGraphElements(subGraph);
            if (root != null) edge.Target = root;
            AddEdge(edge);
        }

        /// <summary>
        /// Each root node of the subgraph gets an edge from <paramref name="node"/>, made by the factory.
        /// </summary>
        public void AddSubGraph(AbstractGraphFactory<IGraph, INode, IEdge> factory, IGraph subGraph, INode node)
        {
            if (factory == null) throw new ArgumentNullException("factory");
            if (subGraph == null) throw new ArgumentNullException("subGraph");
            if (node == null) throw new ArgumentNullException("node");

            // The roots are listed before the elements are copied over. The node itself is not
            // added here. Example: a subgraph with roots R1 and R2 gives two new edges, node→R1
            // and node→R2.
            var roots = subGraph.RootNodes.ToList();
            AddGraphElements(subGraph);
            foreach (var root in roots)
            {
                AddEdge(factory.CreateEdge(node, root));
            }
        }

        /// <summary>
        /// Adds the subgraph without <paramref name="source"/>; its edges at <paramref name="source"/> are
        /// moved to <paramref name="target"/>.
        /// </summary>
        public void AddSubGraphToNodeByReplacingSourceNode(IGraph subGraph, INode source, INode target)
        {
            if (subGraph == null) throw new ArgumentNullException("subGraph");
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");

            // The target is not added here. Example: a subgraph with nodes S and B and the edge
            // S→B, called with source S and target T, adds B and that same edge object, now T→B.
            foreach (var node in subGraph.Nodes.Where(n => !n.Equals(source)).ToList())
            {
                AddNode(node);
            }

            // The edge objects taken from the subgraph are retargeted in place before being added,
            // not copied.
            foreach (var edge in subGraph.Edges.ToList())
            {
                if (source.Equals(edge.Source)) edge.Source = target;
                if (source.Equals(edge.Target)) edge.Target = target;
                AddEdge(edge);
            }
        }

        /// <summary>
        /// The new id must not be held by another node of the graph.
        /// </summary>
        public void ChangeId(INode node, string newId)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (!ExistsNode(node)) throw new GraphException("node does not exist");
            // The id check runs over all nodes, this one included, so giving a node the id it
            // already has throws as well.
            if (GetNode(newId) != null) throw new GraphException("id exists");

            node.Id = newId;
        }

        public void Clear()
        {
            // Detaching before clearing means no removed element can still reach ObjectChanged.
            foreach (var edge in _edges) edge.ObjectChanged -= OnElementObjectChanged;
            foreach (var node in _nodes) node.ObjectChanged -= OnElementObjectChanged;
            _edges.Clear();
            _nodes.Clear();
        }

        public void RemoveEdges(IEnumerable<IEdge> edges)
        {
            if (edges == null) throw new ArgumentNullException("edges");

            // The snapshot is needed because callers such as UncheckedRemoveNode pass a query over
            // _edges, and removing items while that query is being enumerated would throw. Edges
            // not in the graph are skipped.
            foreach (var edge in edges.ToList())
            {
                if (_edges.Remove(edge)) edge.ObjectChanged -= OnElementObjectChanged;
            }
        }

        public void RemoveEdges(INode node1, INode node2, Func<IEdge, bool> predicate)
        {
            if (predicate == null) throw new ArgumentNullException("predicate");

            // Only edges between the two nodes, in either direction, that match the predicate are
            // removed; null nodes throw from GetEdges.
            RemoveEdges(GetEdges(node1, node2).Where(predicate));
        }

        /// <summary>
        /// Removes the node and every edge at it.
        /// </summary>
        /// <exception cref="GraphException">The node is not in the graph.</exception>
        public void RemoveNode(INode node)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (!ExistsNode(node)) throw new GraphException("node does not exist");

            UncheckedRemoveNode(node);
        }

        public void RemoveNodes(IEnumerable<INode> nodes)
        {
            if (nodes == null) throw new ArgumentNullException("nodes");

            // Nodes are removed one by one, so a node that is not in the graph, or one listed
            // twice, throws GraphException after the earlier nodes are already gone.
            foreach (var node in nodes.ToList())
            {
                RemoveNode(node);
            }
        }

        public void UncheckedRemoveNode(INode node)
        {
            // There is no membership check: edges touching the node are removed even when the node
            // itself is not in the graph, and in that case the node keeps its handlers.
            RemoveEdges(_edges.Where(e => node.Equals(e.Source) || node.Equals(e.Target)));
            if (_nodes.Remove(node)) node.ObjectChanged -= OnElementObjectChanged;
        }

        void AddGraphElements(IGraph graph)
        {
            // Elements already in this graph are skipped by AddNode and AddEdge, so a subgraph
            // that shares nodes with this graph merges without duplicates.
            foreach (var node in graph.Nodes.ToList()) AddNode(node);
            foreach (var edge in graph.Edges.ToList()) AddEdge(edge);
        }

        #endregion // Changers

        #region Queries

        public IGraph CreateSubGraphFromOutgoingEdges(INode node)
        {
            // The result is collected into a new, empty graph.
            return CreateSubGraphFromOutgoingEdges(new Graph(), node);
        }

        /// <summary>
        /// Adds <paramref name="node"/>, the nodes reached from it over outgoing composite edges and
        /// those edges to <paramref name="graph"/>, and returns it.
        /// </summary>
        public IGraph CreateSubGraphFromOutgoingEdges(IGraph graph, INode node)
        {
            return new GraphFactory().CreateSubGraphFromOutgoingEdges(this, graph, node);
        }

        public bool ExistsDirectedEdge(INode source, INode target)
        {
            // Direction matters here, unlike in ExistsEdge(node1, node2), and aggregation is not
            // checked.
            return _edges.Any(e => source.Equals(e.Source) && target.Equals(e.Target));
        }

        public bool ExistsEdge(IEdge edge)
        {
            return _edges.Contains(edge);
        }

        public bool ExistsEdge(INode node1, INode node2)
        {
            return GetEdges(node1, node2).Any();
        }

        public bool ExistsNode(INode node)
        {
            return _nodes.Contains(node);
        }

        public IEdge GetEdge(string id)
        {
            // Ids are compared with string equality, so case matters. The first edge in the order
            // of adding wins, and null means there is no match.
            return _edges.FirstOrDefault(e => e.Id == id);
        }

        /// <summary>
        /// Edges between the two nodes in either direction.
        /// </summary>
        public IEnumerable<IEdge> GetEdges(INode node1, INode node2)
        {
            if (node1 == null) throw new ArgumentNullException("node1");
            if (node2 == null) throw new ArgumentNullException("node2");

            // Unlike the incoming and outgoing queries, any aggregation type matches. Example:
            // with edges A→B and B→A, both GetEdges(A, B) and GetEdges(B, A) yield the two.
            return _edges.Where(e => (node1.Equals(e.Source) && node2.Equals(e.Target)) || (node2.Equals(e.Source) && node1.Equals(e.Target)));
        }

        public IEnumerable<IEdge> GetIncomingEdges(INode node, AggregationType aggregation = AggregationType.Composite)
        {
            if (node == null) throw new ArgumentNullException("node");

            // Edges with no source yet are skipped, so an edge that is not fully built never
            // counts as a parent.
            return _edges.Where(e => node.Equals(e.Target) && e.Source != null && e.IsOfAggregation(aggregation));
        }

        public INode GetNode(string id)
        {
            return _nodes.FirstOrDefault(n => n.Id == id);
        }

        public IEnumerable<INode> GetNodesFromIncomingEdges(INode node, AggregationType aggregation = AggregationType.Composite, Func<IEdge, bool> predicate = null)
        {
            // A self edge is not filtered out here as it is for outgoing nodes, so a node with an
            // edge to itself lists itself.
            return GetIncomingEdges(node, aggregation).Where(predicate ?? (e => true)).Select(e => e.Source);
        }

        public IEnumerable<T> GetNodesFromIncomingEdges<T>(INode node, AggregationType aggregation = AggregationType.Composite, Func<IEdge, bool> predicate = null)
            where T : class, INode
        {
            // OfType drops sources of other types instead of throwing.
            return GetNodesFromIncomingEdges(node, aggregation, predicate).OfType<T>();
        }

        public IEnumerable<INode> GetNodesFromOutgoingEdges(INode node, AggregationType aggregation = AggregationType.Composite, Func<IEdge, bool> predicate = null)
        {
            // An empty slot is an edge from its rack back to the rack: a node is never below itself.
            return GetOutgoingEdges(node, aggregation).Where(predicate ?? (e => true)).Select(e => e.Target).Where(target => !node.Equals(target));
        }

        public IEnumerable<T> GetNodesFromOutgoingEdges<T>(INode node, AggregationType aggregation = AggregationType.Composite, Func<IEdge, bool> predicate = null)
            where T : class, INode
        {
            return GetNodesFromOutgoingEdges(node, aggregation, predicate).OfType<T>();
        }

        public IEnumerable<IEdge> GetOutgoingEdges(INode node, AggregationType aggregation = AggregationType.Composite)
        {
            if (node == null) throw new ArgumentNullException("node");

            // Edges with no target yet are skipped.
            return _edges.Where(e => node.Equals(e.Source) && e.Target != null && e.IsOfAggregation(aggregation));
        }

        public bool IsRootNode(INode node)
        {
            // Any edge with a source counts, whatever its aggregation. So a node whose only
            // incoming edge is not composite is not a root, even though GetIncomingEdges returns
            // nothing for it by default. A self edge also makes a node a non-root.
            return !_edges.Any(e => node.Equals(e.Target) && e.Source != null);
        }

        #endregion // Queries

        #region Search

        public IEnumerable<INode> SearchBreathFirstIncoming(INode start, INode end = null)
        {
            return Search.BreathFirst.IncomingNodes(this, start, end);
        }

        public IEnumerable<INode> SearchBreathFirstIncoming(INode start, Func<IEdge, bool> edgePredicate)
        {
            return Search.BreathFirst.IncomingNodes(this, start, edgePredicate);
        }

        public IEnumerable<INode> SearchBreathFirstIncoming(INode start, INode end, Func<IEdge, bool> edgePredicate)
        {
            // Composite aggregation is passed explicitly because the predicate comes after that
            // parameter.
            return Search.BreathFirst.IncomingNodes(this, start, end, AggregationType.Composite, edgePredicate);
        }

        public IEnumerable<IEdge> SearchBreathFirstIncomingEdges(INode start, INode end = null)
        {
            return Search.BreathFirst.IncomingEdges(this, start, end);
        }

        public IEnumerable<IEdge> SearchBreathFirstIncomingEdges(INode start, INode end, Func<IEdge, bool> predicate)
        {
            return Search.BreathFirst.IncomingEdges(this, start, end, AggregationType.Composite, predicate);
        }

        public IEnumerable<INode> SearchBreathFirstOutgoing(INode start)
        {
            return Search.BreathFirst.OutgoingNodes(this, start);
        }

        public IEnumerable<IEdge> SearchBreathFirstOutgoingEdges(INode start, INode end = null)
        {
            return Search.BreathFirst.OutgoingEdges(this, start, end);
        }

        public IEnumerable<INode> SearchDepthFirstIncoming(INode start, INode end = null)
        {
            return Search.DepthFirst.IncomingNodes(this, start, end);
        }

        public IEnumerable<INode> SearchDepthFirstOutgoing(INode start, INode end = null)
        {
            return Search.DepthFirst.OutgoingNodes(this, start, end);
        }

        #endregion // Search

        #region Notification

        protected virtual void OnObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            // Copying the delegate first prevents a null call if the last subscriber detaches
            // between the check and the call.
            var handler = ObjectChanged;
            if (handler != null) handler(sender, e);
        }

        protected void OnEdgesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The graph itself is the sender, and the arguments carry the changed collection and
            // the original change.
            OnObjectChanged(this, new ObjectChangedEventArgs(this, Edges, e));
        }

        /// <summary>
        /// A change of a node or edge is passed on, with the changed element as sender, only while RaiseAggregatesObjectChanged is set.
        /// </summary>
        void OnElementObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            // With the flag off, only changes to membership reach subscribers.
            if (RaiseAggregatesObjectChanged) OnObjectChanged(sender, e);
        }

        protected void OnNodesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnObjectChanged(this, new ObjectChangedEventArgs(this, Nodes, e));
        }

        #endregion // Notification

        #region ICloneableAndUpdateable

        /// <summary>
        /// A new graph with copies of the nodes and edges; the copies keep their ids.
        /// </summary>
        public virtual object Clone()
        {
            return new GraphFactory().CloneGraph(this, new Graph());
        }

        /// <summary>
        /// Replaces the content with copies of the given graph's nodes and edges.
        /// </summary>
        public virtual void Update(object obj)
        {
            var graph = obj as IGraph;
            // Null is rejected the same way as an object that is not a graph.
            if (graph == null) throw new ArgumentException("obj is not of type IGraph");

            new GraphFactory().OverrideGraph(graph, this);
        }

        #endregion // ICloneableAndUpdateable

        #region Serialization

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            // The arrays are snapshots, and these keys are read back by the deserialization
            // constructor.
            info.AddValue("Nodes", _nodes.ToArray());
            info.AddValue("Edges", _edges.ToArray());
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // A null key means the graph was not deserialized or the stored elements were already
            // added. The reset below makes a repeated call do nothing and releases the arrays.
            if (_deserialized.Key == null) return;
            foreach (var node in _deserialized.Key) AddNode(node);
            foreach (var edge in _deserialized.Value) AddEdge(edge);
            _deserialized = new KeyValuePair<INode[], IEdge[]>();
        }

        #endregion // Serialization
    }
}
