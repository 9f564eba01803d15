/*
 * XGraphFactory builds, clones and copies graphs made of XGraph, XNode and XEdge objects.
 * Whole-graph cloning runs in three steps: CloneNodes copies the nodes, CloneGraph may give them
 * new ids and records each original id, and CloneEdges uses those records to point copied edges at
 * the copied nodes. CreateGraphFromPrototype instead walks outward from the first root node. It
 * gives most copied nodes and edges fresh keys from KeyGenerator. SetGraphElement copies a
 * property dictionary onto a new node or edge, and the CreateNode and CreateEdge overloads that
 * take a dictionary share it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;

namespace Cyravex.FrameworkExtension.Graph
{
    /// <summary>
    /// Concrete factory whose clone, copy and subgraph methods accept only XGraph or XNode
    /// instances and otherwise throw GraphException.
    /// </summary>
    public class XGraphFactory : AbstractGraphFactory
    {
        /// <summary>
        /// Iterator method, so the null checks and all lookups run only when the result is
        /// enumerated. Each original endpoint id is turned into its clone id through
        /// originalToClonedId, and that id is then looked up in targetNodes. A missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public virtual IEnumerable<IXEdge> CloneEdges(IXGraph source, Dictionary<string, IXNode> targetNodes,
            Dictionary<string, string> originalToClonedId, Func<IXNode, bool> shouldCreateNewId)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (targetNodes == null)
                throw new ArgumentNullException("targetNodes");

            foreach (var edge in source.Edges)
            {
                // The clone starts out pointing at the source graph's nodes, so both endpoints are
                // replaced below.
                var clonedEdge = (IXEdge) edge.Clone();

                clonedEdge.Source = targetNodes[originalToClonedId[edge.Source.Id]];
                clonedEdge.Target = targetNodes[originalToClonedId[edge.Target.Id]];

                // An edge gets a new key only when both of its endpoints do. If only one endpoint
                // gets a new id, the edge keeps its original Id.
                if (shouldCreateNewId(clonedEdge.Source) && shouldCreateNewId(clonedEdge.Target))
                    clonedEdge.Id = KeyGenerator.GenerateKey();
                yield return clonedEdge;
            }
        }

        public override IXGraph CloneGraph(IXGraph source, IXGraph target)
        {
            // Passing a predicate that always returns false keeps every node and edge id from the
            // source.
            return CloneGraph(source, target, n => false);
        }

        /// <summary>
        /// The target is cleared first, then filled with clones of the source's nodes and edges.
        /// The method returns the same target instance it was given.
        /// </summary>
        public IXGraph CloneGraph(IXGraph source, IXGraph target, Func<IXNode, bool> shouldCreateNewId)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (!(source is XGraph))
                throw new GraphException("source is not of type XGraph");
            if (target == null)
                throw new ArgumentNullException("target");
            if (!(target is XGraph))
                throw new GraphException("target is not of type XGraph");

            ((XGraph) target).Clear();

            // ToArray is needed because CloneNodes is a lazy Select, and each enumeration would
            // produce new clone objects. The same instances must go into targetNodes, the target
            // graph and the nodesWithEdges keys.
            var clonedNodes = CloneNodes(source).ToArray();
            var targetNodes = new Dictionary<string, IXNode>();
            var originalToClonedId = new Dictionary<string, string>();

            foreach (var node in clonedNodes)
            {
                // The mapping is recorded under the old id before node.Id is overwritten. For
                // example, original "a" with generated key "k" gives originalToClonedId["a"] = "k"
                // and targetNodes["k"] = node.
                if (shouldCreateNewId(node))
                {
                    var id = KeyGenerator.GenerateKey();
                    originalToClonedId[node.Id] = id;
                    node.Id = id;
                }
                else
                    originalToClonedId[node.Id] = node.Id;

                // Each clone is cleared before it is added, and its edges are attached later in
                // one AddEdge call per node.
                node.Clear();
                targetNodes[node.Id] = node;
                ((XGraph) target).InternalAddNode(node, false);
            }

            //Clone edges
            var clonedEdges = CloneEdges(source, targetNodes, originalToClonedId, shouldCreateNewId);

            //Add edges to the nodes of new graph
            Dictionary<IXNode, List<IXEdge>> nodesWithEdges =
                clonedNodes.ToDictionary(n => n, n => new List<IXEdge>());

            // This loop is what runs the lazy CloneEdges iterator. Edge endpoints come from
            // targetNodes, so they are the same objects used as keys in nodesWithEdges.
            foreach (var edge in clonedEdges)
            {
                nodesWithEdges[edge.Source].Add(edge);
                nodesWithEdges[edge.Target].Add(edge);
            }

            // A node with no edges still gets an AddEdge call, with an empty array.
            foreach (var connection in nodesWithEdges)
                connection.Key.AddEdge(connection.Value.ToArray());

            return target;
        }

        /// <summary>
        /// Returns a deferred sequence, so every enumeration clones the nodes again.
        /// </summary>
        public IEnumerable<IXNode> CloneNodes(IXGraph graph)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (!(graph is XGraph))
                throw new GraphException("graph is not of type XGraph");

            return graph.Nodes.Select(node => (IXNode) node.Clone());
        }

        public override IXEdge CreateEdge()
        {
            return new XEdge();
        }

        /// <summary>
        /// Sets the dictionary's contents on the new edge through SetGraphElement, which may remove
        /// entries from the caller's dictionary.
        /// </summary>
        public override IXEdge CreateEdge(IDictionary<string, object> properties)
        {
            var edge = new XEdge();
            SetGraphElement(edge, properties);
            return edge;
        }
        
        /// <summary>
        /// The endpoints are only assigned. The edge is not attached to either node here.
        /// </summary>
        public override IXEdge CreateEdge(IXNode source, IXNode target)
        {
            if (source == null)
                throw new ArgumentException("source");
            if (target == null)
                throw new ArgumentException("target");
            if (!(source is XNode))
                throw new GraphException("source is not of type XNode");
            if (!(target is XNode))
                throw new GraphException("target is not of type XNode");

            var edge = CreateEdge();
            edge.Source = source;
            edge.Target = target;
            return edge;
        }

        /// <summary>
        /// Copies the prototype and gives it a fresh key. Source and Target are left as the clone
        /// sets them.
        /// </summary>
        public override IXEdge CreateEdgeFromPrototype(IXEdge edge)
        {
            if (edge == null)
                throw new ArgumentException("edge");

            var newEdge = (IXEdge) edge.Clone();
            newEdge.Id = KeyGenerator.GenerateKey();

            return newEdge;
        }

        /// <summary>
        /// Lazy iterator. The mappings are buffered once with ToList, and each endpoint is found by
        /// a linear search using Equals. An endpoint with no mapping makes First throw
        /// InvalidOperationException.
        /// </summary>
        public override IEnumerable<IXEdge> CreateEdgesFromPrototype(IXGraph graph,
            IEnumerable<KeyValuePair<IXNode, IXNode>> nodeMappings)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (nodeMappings == null)
                throw new ArgumentNullException("nodeMappings");

            var mappings = nodeMappings.ToList();
            foreach (var edge in graph.Edges)
            {
                var newEdge = CreateEdgeFromPrototype(edge);
                newEdge.Source = mappings.First(m => m.Key.Equals(edge.Source)).Value;
                newEdge.Target = mappings.First(m => m.Key.Equals(edge.Target)).Value;
                yield return newEdge;
            }
        }

        public override IXGraph CreateGraph()
        {
            return new XGraph();
        }

        /// <summary>
        /// Uses a throwaway mapping dictionary, so the caller gets only the new graph.
        /// </summary>
        public override IXGraph CreateGraphFromPrototype(IXGraph graph, bool includeAllNodes = false)
        {
            var nodeMappings = new Dictionary<IXNode, IXNode>();
            return CreateGraphFromPrototype(graph, nodeMappings, includeAllNodes);
        }
        
        /// <summary>
        /// Only the first root node is used, and an empty result is returned when there is none.
        /// New nodes are added to nodeMappings with Add, so a key already in a caller-supplied
        /// dictionary throws ArgumentException.
        /// </summary>
        public override IXGraph CreateGraphFromPrototype(IXGraph graph, IDictionary<IXNode, IXNode> nodeMappings,
            bool includeAllNodes = false)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");

            var newGraph = (XGraph) CreateGraph();

            var rootNode = graph.RootNodes.FirstOrDefault();
            if (rootNode == null)
                return newGraph;

            // Breadth-first walk of the nodes reachable through outgoing edges from the root. The
            // search is given a predicate that rejects edges whose Aggregation is Container.
            var graphNodes = Search<IXGraph, IXNode, IXEdge>.BreathFirst
                .OutgoingNodes(graph, rootNode, null, AggregationType.All,
                    e => AggregationType.Container != e.Aggregation)
                .ToList();
            //Add to the front, as we need to clone this node later
            if (rootNode.GetOutgoingEdges().Any())
                graphNodes.Insert(0, rootNode);
            else
            {
                // A root with no outgoing edges yields a graph holding just a fresh-key copy of
                // the root.
                newGraph.InternalAddNode(CreateNodeFromPrototype(rootNode), true);
                return newGraph;
            }

            // Both maps are keyed by the prototype element and searched linearly with Equals. They
            // make sure a node or edge reached more than once is copied only once.
            var allNewNodes = new Dictionary<IXNode, IXNode>();
            var allNewEdges = new Dictionary<IXEdge, IXEdge>();

            // For example, with edges A→B and B→C, visiting A creates copies A' and B' and edge
            // A'→B'. Visiting B then finds B', creates C' and adds B'→C'.
            foreach (var node in graphNodes)
            {
                //Clone/create edges
                foreach (var outEdge in node.GetOutgoingEdges())
                {
                    //Get the source node from our new graph
                    IXNode newEdgeSource = allNewNodes
                        .FirstOrDefault(kvp => kvp.Key.Equals(outEdge.Source)).Value;

                    //If this node is not already created, create it
                    if (newEdgeSource == null)
                    {
                        // An edge's source is normally the node being visited, so it is usually
                        // found already unless this is the first time the node is seen.
                        newEdgeSource = CreateNodeFromPrototype(outEdge.Source);
                        newEdgeSource.Clear();
                        newGraph.InternalAddNode(newEdgeSource, true);

                        //Store this new node, as we need to change references to it later on
                        nodeMappings.Add(outEdge.Source, newEdgeSource);
                        allNewNodes.Add(outEdge.Source, newEdgeSource);
                    }

                    //Get the target node from our new graph
                    IXNode newEdgeTarget = allNewNodes
                        .FirstOrDefault(kvp => kvp.Key.Equals(outEdge.Target)).Value;

                    //If this node is not already created, create it
                    if (newEdgeTarget == null)
                    {
                        // Unless includeAllNodes is set, the target of a Container edge is cloned
                        // with its original Id kept rather than given a new key.
                        if(includeAllNodes == false && AggregationType.Container == outEdge.Aggregation)
                            newEdgeTarget = (IXNode)outEdge.Target.Clone();
                        else
                            newEdgeTarget = CreateNodeFromPrototype(outEdge.Target);
                        newEdgeTarget.Clear();
                        newGraph.InternalAddNode(newEdgeTarget, true);

                        //Store this new node, as we need to change references to it later on
                        nodeMappings.Add(outEdge.Target, newEdgeTarget);
                        allNewNodes.Add(outEdge.Target, newEdgeTarget);
                    }

                    //If there is no edge in our new graph, create it
                    if (!allNewEdges.Any(e => e.Key.Equals(outEdge)))
                    {
                        // The new edge is given its copied endpoints and then handed to
                        // NodeHelper.AddEdge.
                        IXEdge newEdge = CreateEdgeFromPrototype(outEdge);
                        newEdge.Source = newEdgeSource;
                        newEdge.Target = newEdgeTarget;
                        NodeHelper.AddEdge(newEdge);

                        allNewEdges.Add(outEdge, newEdge);
                    }
                }
            }

            return newGraph;
        }

        public override IXNode CreateNode()
        {
            return new XNode();
        }

        /// <summary>
        /// A null args array returns a bare node, and pairs with a null key are skipped.
        /// </summary>
        public override IXNode CreateNode(params KeyValuePair<string, object>[] args)
        {
            var newNode = CreateNode();
            if (args == null)
                return newNode;

            foreach (var arg in args.Where(arg => arg.Key != null))
                newNode.Properties.SetKeyValue(arg.Key, arg.Value);

            return newNode;
        }

        public override IXNode CreateNode(IDictionary<string, object> properties)
        {
            var newNode = CreateNode();
            SetGraphElement(newNode, properties);
            return newNode;
        }

        /// <summary>
        /// The copy gets a fresh key, so it never shares an Id with the prototype.
        /// </summary>
        public override IXNode CreateNodeFromPrototype(IXNode node)
        {
            if (node == null)
                throw new ArgumentException("node");
            if (!(node is XNode))
                throw new GraphException("node is not of type XNode");

            var newNode = (IXNode)node.Clone();
            newNode.Id = KeyGenerator.GenerateKey();
            
            return newNode;
        }

        /// <summary>
        /// Deferred Select, so each enumeration creates a new set of copies paired with their
        /// prototypes.
        /// </summary>
        public override IEnumerable<KeyValuePair<IXNode, IXNode>> CreateNodesFromPrototype(IEnumerable<IXNode> nodes)
        {
            if (nodes == null)
                throw new ArgumentNullException("nodes");
            return
                nodes.Select(
                    node => new KeyValuePair<IXNode, IXNode>(
                        node, CreateNodeFromPrototype(node)));
        }

        /// <summary>
        /// Validates its inputs, then fills a newly created graph through the overload below.
        /// </summary>
        public override IXGraph CreateSubGraphFromOutgoingEdges(IXGraph graph, IXNode node, AggregationType aggregation = AggregationType.None,
            Func<IXEdge, bool> predicate = null)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (!(graph is XGraph))
                throw new GraphException("graph is not of type XGraph");
            if(node == null)
                throw new ArgumentException("node");
            if(!(node is XNode))
                throw new GraphException("node is not of type XNode");
            var subGraph = CreateGraph();
            return CreateSubGraphFromOutgoingEdges(graph, subGraph, node, aggregation, predicate);
        }

        public IXGraph CreateSubGraphFromOutgoingEdges(IXGraph sourceGraph, IXGraph targetGraph, IXNode node,
            AggregationType aggregation = AggregationType.None, Func<IXEdge, bool> predicate = null)
        {
            if (sourceGraph == null)
                throw new ArgumentNullException("sourceGraph");
            if (!(sourceGraph is XGraph))
                throw new GraphException("sourceGraph is not of type XGraph");
            if (targetGraph == null)
                throw new ArgumentNullException("targetGraph");
            if (!(targetGraph is XGraph))
                throw new GraphException("subGraph is not of type XGraph");
            if (node == null)
                throw new ArgumentException("node");
            if (!(node is XNode))
                throw new GraphException("node is not of type XNode");
            // With no predicate given, every edge is accepted.
            if (predicate == null)
                predicate = _ => true;
            // How far the copy reaches from node is decided by AddObjectGraph, using the given
            // aggregation and predicate.
            targetGraph.AddObjectGraph(node, aggregation, predicate);
            return targetGraph;
        }

        /// <summary>
        /// Works in three passes. First, every entry except the Source and Target keys goes through
        /// SetProperty. Then each public property marked with a non-complex PersistentAttribute
        /// whose name is a key is set again and removed from the dictionary. Finally, whatever
        /// remains is added to Properties. The caller's dictionary is changed.
        /// </summary>
        protected void SetGraphElement(IGraphElement graphElement, IDictionary<string, object> properties)
        {
            foreach (var arg in properties)
            {
                var key = arg.Key;

                if ("Source" == key || "Target" == key)
                    continue;

                graphElement.SetProperty(key, arg.Value, true);
            }

            foreach (PropertyInfo classPropertyInfo in graphElement.GetType().GetProperties())
            {
                // A property is skipped when it has no PersistentAttribute, when the attribute
                // marks a complex type, or when the dictionary has no entry under its name.
                if (!(classPropertyInfo.GetCustomAttributes(true).FirstOrDefault(a => a is PersistentAttribute) is PersistentAttribute
                    attr)
                    || attr.IsComplexType || !properties.ContainsKey(classPropertyInfo.Name))
                    continue;
                object graphProperty = properties.GetKeyValue(classPropertyInfo.Name);
                graphElement.SetProperty(classPropertyInfo.Name, graphProperty, true);
                // Removing the entry keeps this value out of the final Properties.Add.
                properties.Remove(classPropertyInfo.Name);
            }

            graphElement.Properties.Add(properties);
        }
    }
}
