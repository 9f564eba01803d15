/*
 * Collects rendered path terms in order and joins them into a single GraphPath{...} string. Each
 * Add method creates the matching term, interprets its context at once and appends the text, then
 * returns the builder so calls can be chained. Build then wraps all the terms without separators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cyravex.Collections;

namespace Cyravex.Graph.GraphPathValues
{
  public class GraphPathBuilder
  {
    #region Fields
    /// <summary>
    /// Holds finished strings rather than contexts, so changing a context after adding it does not
    /// affect the path.
    /// </summary>
    readonly IList<string> _terms = new List<string>();
    #endregion  // Fields

    #region Constructors
    //---------------------------------------------------------------------------------
    public GraphPathBuilder()
    {
    }

    public struct StringFormat
    {
      public const string GraphPathBegin = "GraphPath{";
      public const string GraphPathEnd = "}";
    }
    #endregion // Constructors



    #region Methods
    //---------------------------------------------------------------------------------
    // GraphPath = "GraphPath{" [ (Node|Edge)+ ] "}". 
    // Edge = "E{" [ "Type=" typename ] [ " TargetType=" typename ] "}".
    //---------------------------------------------------------------------------------
    public GraphPathBuilder AddEdge<TNode, TEdge>(EdgeContext<TNode, TEdge> context)
      where TNode : INode
      where TEdge : IEdge<TNode>
    {
      // Exceptions from the term, such as one for a null edge, surface here when the term is added
      // rather than when the path is built.
      var term = new EdgeTerm<TNode, TEdge>().Interpret(context);
      _terms.Add(term);
      return this;
    }

    //---------------------------------------------------------------------------------
    // GraphPath = "GraphPath{" [ (Node|Edge)+ ] "}". 
    // --------------------------------------------------------------------------------
    // Node =  "N{" Type = typename "}". 
    // --------------------------------------------------------------------------------
    public GraphPathBuilder AddNode(NodeContext context)
    {
      var term = new NodeTerm().Interpret(context);
      _terms.Add(term);
      return this;
    }

    //---------------------------------------------------------------------------------
    // GraphElementTerm = "G{" Id = id "Index=" X "}".
    //---------------------------------------------------------------------------------
    public GraphPathBuilder AddGraphElement(GraphElementContext context)
    {
      var term = new GraphElementTerm().Interpret(context);
      _terms.Add(term);
      return this;
    }

    //---------------------------------------------------------------------------------
    // Concatenates all added terms in the order they were added.
    // --------------------------------------------------------------------------------
    public string Build()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("GraphPath{");
      // Terms are joined with no separator, so a graph element followed by an edge gives
      // GraphPath{G{Id=a1}E{Type=Edge}}.
      _terms.ForEach(t => sb.Append(t));
      sb.Append("}");
      // The list is not cleared, so calling Build again returns the same text plus any terms added
      // since.
      return sb.ToString();
    }
    #endregion // Methods
  }
}
