/*
 * Renders one edge as a path term. EdgeContext carries the edge and two flags, and
 * EdgeTerm.Interpret turns them into text such as E{Type=... TargetType=...}, which
 * GraphPathBuilder.AddEdge appends to a path.
 */
using System;
using System.Text;

namespace Cyravex.Graph.GraphPathValues
{
  public class EdgeContext<TNode, TEdge>
    where TNode : INode
    where TEdge : IEdge<TNode>
  {
    #region Constructors
    //---------------------------------------------------------------------------------
    public EdgeContext(TEdge edge, bool includeType = true, bool includeTargetType = true)
    {
      Edge = edge;
      IncludeTargetType = includeTargetType;
      IncludeType = includeType;
    }

    #endregion // Constructors



    #region Properties
    //---------------------------------------------------------------------------------
    public TEdge Edge { get; set; }

    //---------------------------------------------------------------------------------
    public bool IncludeTargetType { get; set; }

    //---------------------------------------------------------------------------------
    public bool IncludeType { get; set; }
    #endregion // Properties
  }

  public class EdgeTerm<TNode, TEdge> 
    : TerminalTerm<EdgeContext<TNode, TEdge>, string>
    where TNode : INode 
    where TEdge : IEdge<TNode>
  {
    /// <summary>
    /// The braces are supplied as format arguments instead of being escaped as {{ and }}.
    /// </summary>
    public const string EdgeTermStringFormat = "E{0}{1}{2}";

    #region Methods
    // --------------------------------------------------------------------------------
    // Edge = "E{" [ "Type=" typename ] [ " TargetType=" typename ] "}".
    // --------------------------------------------------------------------------------
    public override string Interpret(EdgeContext<TNode, TEdge> context)
    {
      Input = context;
      var strBuilder = new StringBuilder();

			// Check for Edge
			// --------------------------------------------------------------------------
			if(null == context.Edge) throw new TerminalTermException("EdgeContext.Input.Edge is null");

			// Type
			// ------------------------------------
			if (context.IncludeType)
      {
				// The runtime class name is used, not the element's Type property; for an edge of
				// class Edge this appends Type=Edge.
				strBuilder.Append(string.Format("Type={0}", context.Edge.GetType().Name));
      }

			// Target Type
			// ------------------------------------
			if (context.IncludeTargetType)
			{
				// A null target is left out without error, so with IncludeType off and no target
				// the result is E{}.
				if (null != context.Edge.Target)
				{
					// The space is added only when a Type part was written first.
					if(strBuilder.Length != 0) strBuilder.Append(" ");
          strBuilder.Append(string.Format("TargetType={0}", context.Edge.Target.GetType().Name));
				}
			}

      //----------------
      return string.Format(EdgeTermStringFormat, "{", strBuilder, "}");
    }
    #endregion // Methods
  }
}
