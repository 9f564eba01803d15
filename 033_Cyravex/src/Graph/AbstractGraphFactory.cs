using System;
using System.Collections.Generic;
using Cyravex.Collections.Specialized;

namespace Cyravex.Graph
{
  // --------------------------------------------------------------------------
  /// <summary>
  /// A Graph factory that will produce IGraph, INode and IEdge Objects.
  /// </summary>
  // --------------------------------------------------------------------------
  public abstract class AbstractGraphFactory : AbstractGraphFactory<IGraph, INode, IEdge>
  {
    #region Constructors
    //---------
    protected AbstractGraphFactory()
    {
    }
    #endregion  // Constructors
  }

  // ==================================================================================
  /// <summary>
  /// A Generic Graph Factory using the Abstract Factory Pattern. 
  /// Can not be instantiated by itself, required a concrete factory to produce specific 
  /// type objects.
  /// </summary>
  // ----------------------------------------------------------------------------------
  public abstract class AbstractGraphFactory<TGraph, TNode, TEdge>
  {
    #region Constructors
    //---------------------------------------------------------------------------------
    protected AbstractGraphFactory()
    {
    }
    #endregion  // Constructors



    #region Abstract Methods
    //---------------------------------------------------------------------------------
    /// <summary>
    /// Makes a copy of source in target.
    /// </summary>
    //---------------------------------------------------------------------------------
    public abstract TGraph CloneGraph(TGraph source, TGraph target);

    //---------------------------------------------------------------------------------
    public abstract TEdge CreateEdge();

    //---------------------------------------------------------------------------------
    public abstract TEdge CreateEdge(IDictionary<string, object> properties);

    //---------------------------------------------------------------------------------
    public abstract TEdge CreateEdge(TNode source, TNode target);

    //---------------------------------------------------------------------------------
    public abstract TEdge CreateEdgeFromPrototype(TEdge edge);

    //---------------------------------------------------------------------------------
    public abstract IEnumerable<TEdge> CreateEdgesFromPrototype(TGraph graph, IEnumerable<KeyValuePair<TNode, TNode>> nodesMapping);

    //---------------------------------------------------------------------------------
    public abstract TGraph CreateGraph();

    //---------------------------------------------------------------------------------
    public abstract TGraph CreateGraphFromPrototype(TGraph graph, bool includeAllNodes = false);

    //---------------------------------------------------------------------------------
    public abstract TGraph CreateGraphFromPrototype(TGraph graph, IDictionary<TNode, TNode> nodeMappings, bool includeAllNodes = false);

    //---------------------------------------------------------------------------------
    /// <summary>
    /// Create basic TNode.
    /// </summary>
    //---------------------------------------------------------------------------------
    public abstract TNode CreateNode();

    //---------------------------------------------------------------------------------
    /// <summary>
    /// Create a TNode with properties matching Constructor parameter names If the 
    /// factory instantiated type has a suitable constructor.
    /// </summary>
    //---------------------------------------------------------------------------------
    public abstract TNode CreateNode(params KeyValuePair<string, object>[] args);

    //---------------------------------------------------------------------------------
    /// <summary>
    /// Create a TNode with the specified properties if the factory instantiated type 
    /// has a suitable constructor.
    /// </summary>
    //---------------------------------------------------------------------------------
    public abstract TNode CreateNode(IDictionary<string, object> properties);

    //---------------------------------------------------------------------------------
    public abstract TNode CreateNodeFromPrototype(TNode node);

    //---------------------------------------------------------------------------------
    public abstract IEnumerable<KeyValuePair<TNode, TNode>> CreateNodesFromPrototype(IEnumerable<TNode> nodes);

    //---------------------------------------------------------------------------------
    /// <summary>
    /// Creates a copy of the source graph that only contains a node and the nodes 
    /// reached by its outgoing edges, optionally restricted by the aggregation type 
    /// and an edge predicate.
    /// </summary>
    //---------------------------------------------------------------------------------
    public abstract TGraph CreateSubGraphFromOutgoingEdges(
        TGraph graph, TNode node
      , AggregationType aggregation = AggregationType.Composite
      , Func<TEdge, bool> predicate = null);
    #endregion  // Abstract Methods
  }
}
