using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph.Algorithms;

namespace Cyravex.Graph
{
  // ==================================================================================
  /// <summary>
  /// Makes plain <see cref="Graph"/>, <see cref="Node"/> and <see cref="Edge"/> objects; derived
  /// factories override the Create methods for their own types. Copies are made with
  /// <c>Clone</c>, so they keep the type of their prototype.
  /// </summary>
  // ----------------------------------------------------------------------------------
  public class GraphFactory : AbstractGraphFactory
  {
    #region Methods
    // ----------------------------------------------------------------------------------
    /// <summary>
    /// Empties target and fills it with copies of the nodes and edges of source; the copies keep
    /// their ids, and each copied edge joins the copies of its nodes.
    /// </summary>
    public override IGraph CloneGraph(IGraph source, IGraph target)
    {
      if (source == null) throw new ArgumentNullException("source");
      if (target == null) throw new ArgumentNullException("target");

      var nodeMappings = source.Nodes.ToDictionary(node => node, node => (INode)node.Clone());
      var edges = source.Edges.ToList();
      target.Clear();
      foreach (var node in nodeMappings.Values) target.AddNode(node);

      foreach (var edge in edges)
      {
        var clone = (IEdge)edge.Clone();
        clone.Source = null == edge.Source ? default(INode) : nodeMappings[edge.Source];
        clone.Target = null == edge.Target ? default(INode) : nodeMappings[edge.Target];
        target.AddEdge(clone);
      }
      return target;
    }

    // ----------------------------------------------------------------------------------
    public override IEdge CreateEdge()
    {
      return new Edge();
    }

    // ----------------------------------------------------------------------------------
    /// <summary>
    /// Properties the edge cannot set itself (such as the ids of Source and Target) are kept in
    /// its Properties.
    /// </summary>
    public override IEdge CreateEdge(IDictionary<string, object> properties)
    {
      if (properties == null) throw new ArgumentNullException("properties");

      var edge = CreateEdge();
      SetProperties(edge, properties, false);
      return edge;
    }

    // ----------------------------------------------------------------------------------
    public override IEdge CreateEdge(INode source, INode target)
    {
      if (source == null) throw new ArgumentNullException("source");
      if (target == null) throw new ArgumentNullException("target");

      var edge = CreateEdge();
      edge.Source = source;
      edge.Target = target;
      return edge;
    }

    // ----------------------------------------------------------------------------------
    /// <summary>
    /// A copy with a new id that joins the same nodes.
    /// </summary>
    public override IEdge CreateEdgeFromPrototype(IEdge edge)
    {
      if (edge == null) throw new ArgumentNullException("edge");

      var newEdge = (IEdge)edge.Clone();
      newEdge.Id = KeyGenerator.GenerateKey();
      newEdge.Source = edge.Source;
      newEdge.Target = edge.Target;
      return newEdge;
    }

    // ----------------------------------------------------------------------------------
    /// <summary>
    /// Copies every edge of the graph with a new id, joining the mapped nodes.
    /// </summary>
    /// <exception cref="InvalidOperationException">An end of an edge has no mapping.</exception>
    public override IEnumerable<IEdge> CreateEdgesFromPrototype(IGraph graph, IEnumerable<KeyValuePair<INode, INode>> nodesMapping)
    {
      if (graph == null) throw new ArgumentNullException("graph");
      if (nodesMapping == null) throw new ArgumentNullException("nodesMapping");

      var mappings = nodesMapping.ToList();
      return graph.Edges.ToList().Select(edge =>
      {
        var newEdge = CreateEdgeFromPrototype(edge);
        newEdge.Source = mappings.First(m => m.Key.Equals(edge.Source)).Value;
        newEdge.Target = mappings.First(m => m.Key.Equals(edge.Target)).Value;
        return newEdge;
      }).ToList();
    }

    // ----------------------------------------------------------------------------------
    public override IGraph CreateGraph()
    {
      return new Graph();
    }

    // ----------------------------------------------------------------------------------
    public override IGraph CreateGraphFromPrototype(IGraph graph, bool includeAllNodes = false)
    {
      return CreateGraphFromPrototype(graph, new Dictionary<INode, INode>(), includeAllNodes);
    }

    // ----------------------------------------------------------------------------------
    /// <summary>
    /// A new graph with copies (new ids) of the root nodes and the nodes they reach over outgoing
    /// edges of any aggregation, or of all nodes with <paramref name="includeAllNodes"/>, and of the
    /// edges between them. nodeMappings receives each prototype node with its copy.
    /// </summary>
    public override IGraph CreateGraphFromPrototype(IGraph graph, IDictionary<INode, INode> nodeMappings, bool includeAllNodes = false)
    {
      if (graph == null) throw new ArgumentNullException("graph");
      if (nodeMappings == null) throw new ArgumentNullException("nodeMappings");

      var nodes = includeAllNodes
        ? graph.Nodes.ToList()
        : graph.RootNodes.SelectMany(root => root.Yield().Concat(Search.BreathFirst.OutgoingNodes(graph, root, AggregationType.All))).Distinct().ToList();

      var newGraph = CreateGraph();
      foreach (var mapping in CreateNodesFromPrototype(nodes))
      {
        nodeMappings.Add(mapping);
        newGraph.AddNode(mapping.Value);
      }

      foreach (var edge in graph.Edges.Where(e => nodeMappings.ContainsKey(e.Source) && nodeMappings.ContainsKey(e.Target)))
      {
        var newEdge = CreateEdgeFromPrototype(edge);
        newEdge.Source = nodeMappings[edge.Source];
        newEdge.Target = nodeMappings[edge.Target];
        newGraph.AddEdge(newEdge);
      }
      return newGraph;
    }

    // ----------------------------------------------------------------------------------
    public override INode CreateNode()
    {
      return new Node();
    }

    // ----------------------------------------------------------------------------------
    public override INode CreateNode(params KeyValuePair<string, object>[] args)
    {
      var node = CreateNode();
      if (args != null) SetProperties(node, args, true);
      return node;
    }

    // ----------------------------------------------------------------------------------
    public override INode CreateNode(IDictionary<string, object> properties)
    {
      if (properties == null) throw new ArgumentNullException("properties");

      var node = CreateNode();
      SetProperties(node, properties, true);
      return node;
    }

    // ----------------------------------------------------------------------------------
    /// <summary>
    /// A copy of the node with a new id.
    /// </summary>
    public override INode CreateNodeFromPrototype(INode node)
    {
      if (node == null) throw new ArgumentNullException("node");

      var newNode = (INode)node.Clone();
      newNode.Id = KeyGenerator.GenerateKey();
      return newNode;
    }

    // ----------------------------------------------------------------------------------
    public override IEnumerable<KeyValuePair<INode, INode>> CreateNodesFromPrototype(IEnumerable<INode> nodes)
    {
      if (nodes == null) throw new ArgumentNullException("nodes");

      return nodes.Select(node => new KeyValuePair<INode, INode>(node, CreateNodeFromPrototype(node))).ToList();
    }

    // ----------------------------------------------------------------------------------
    public override IGraph CreateSubGraphFromOutgoingEdges(IGraph graph, INode node, AggregationType aggregation = AggregationType.Composite, Func<IEdge, bool> predicate = null)
    {
      return CreateSubGraphFromOutgoingEdges(graph, CreateGraph(), node, aggregation, predicate);
    }

    // ----------------------------------------------------------------------------------
    /// <summary>
    /// Adds node and the edges reached from it over outgoing edges of the aggregation that pass
    /// the predicate, with their nodes, to targetGraph. The elements are shared, not copied.
    /// </summary>
    public IGraph CreateSubGraphFromOutgoingEdges(IGraph sourceGraph, IGraph targetGraph, INode node, AggregationType aggregation = AggregationType.Composite, Func<IEdge, bool> predicate = null)
    {
      if (sourceGraph == null) throw new ArgumentNullException("sourceGraph");
      if (targetGraph == null) throw new ArgumentNullException("targetGraph");
      if (node == null) throw new ArgumentNullException("node");

      targetGraph.AddNode(node);
      foreach (var edge in Search.BreathFirst.OutgoingEdges(sourceGraph, node, null, aggregation, predicate).ToList())
      {
        targetGraph.AddNode(edge.Target);
        targetGraph.AddEdge(edge);
      }
      return targetGraph;
    }

    // ----------------------------------------------------------------------------------
    /// <summary>
    /// Replaces the content of target with copies of the content of source.
    /// </summary>
    public void OverrideGraph(IGraph source, IGraph target)
    {
      CloneGraph(source, target);
    }

    // ----------------------------------------------------------------------------------
    /// <summary>
    /// Each pair goes through SetProperty; a pair SetProperty refuses is kept in Properties.
    /// </summary>
    static void SetProperties(IGraphElement element, IEnumerable<KeyValuePair<string, object>> properties, bool setComplexType)
    {
      foreach (var property in properties.Where(p => p.Key != null).ToList())
      {
        if (!element.SetProperty(property.Key, property.Value, setComplexType))
          element.Properties.SetKeyValue(property.Key, property.Value);
      }
    }
    #endregion  // Methods
  }
}
