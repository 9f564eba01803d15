/*
 * Builds graph path strings for elements of a typed graph with GraphPathBuilder. The direct and
 * edge forms start from a graph element term taken from a GraphElementInstanceId. The parent forms
 * walk incoming nodes breadth-first from a node or from an edge's source, limited by Until with a
 * test for type T, and write them as node terms in reverse order.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections;
using Cyravex.Graph.Algorithms;

namespace Cyravex.Graph.GraphPathValues
{
  // ==================================================================================
  public class GraphPathFactory<TGraph, TNode, TEdge>
    where TGraph : IGraph<TGraph, TNode, TEdge>
    where TNode : INode
    where TEdge : IEdge<TNode>
  {
    #region Methods
    // ----------------------------------------------------------------------------------
    public string CreateDirectNodeGraphPath(GraphElementInstanceId elementInstanceId)
    {
      var builder = new GraphPathBuilder();

      // The path holds only this single G term, for example GraphPath{G{Id=a1}}.
      builder.AddGraphElement(
        new GraphElementContext(elementInstanceId.GraphElement, elementInstanceId.TemplateInstanceIndex));

      return builder.Build();
    }


    // ----------------------------------------------------------------------------------
    public string CreateEdgePathToParent<T>(TGraph graph, TEdge edge, GraphElementInstanceId elementInstanceId, bool includeType = true, bool includeTargetType = true, string nodeProperty = null) where T : TNode
    {
      var builder = new GraphPathBuilder();

      builder.AddGraphElement(
        new GraphElementContext(elementInstanceId.GraphElement, elementInstanceId.TemplateInstanceIndex));

      // The edge term directly follows the element term, with no node terms between them.
      builder.AddEdge(new EdgeContext<TNode, TEdge>(edge, includeType, includeTargetType));

      return builder.Build();
    }

    // ----------------------------------------------------------------------------------
    public string CreateGraphPathToParent<T>(TGraph graph, TNode node, bool includeType = true, string property = null) where T : TNode
    {
      // The starting node is placed ahead of the breadth-first incoming nodes so that it is part
      // of the sequence Until examines.
      IEnumerable<TNode> incomingNodes = node.Yield()
        .Concat(Search<TGraph, TNode, TEdge>.BreathFirst.IncomingNodes(graph, node, null)).Until(item => item is T);

      var builder = new GraphPathBuilder();
      // Reversing puts the last node reached first, so the start node's term comes last.
      foreach (var child in incomingNodes.Reverse())
      {
        builder.AddNode(new NodeContext(child, includeType, property));
      }
      return builder.Build();
    }


    // ----------------------------------------------------------------------------------
    public string CreateGraphPathToParent<T>(TGraph graph, TEdge edge, bool includeType = true, bool includeTargetType = true, string nodeProperty = null) where T: TNode
    {
      // This is the same walk as in the node overload, but it starts at the edge's source node.
      IEnumerable<TNode> incomingNodes = edge.Source.Yield()
        .Concat(Search<TGraph, TNode, TEdge>.BreathFirst.IncomingNodes(graph, edge.Source, null)).Until(item => item is T);

      var builder = new GraphPathBuilder();
      foreach (var child in incomingNodes.Reverse())
      {
        builder.AddNode(new NodeContext(child, includeType, nodeProperty));
      }

      // The edge term is appended after all the node terms, so the path ends with the edge.
      builder.AddEdge(new EdgeContext<TNode, TEdge>(edge, includeType, includeTargetType));

      return builder.Build();
    }
    #endregion  // Methods
  }
}
