/*
 * Renders a graph element as a G term built from its Id and, when one is present, its template
 * instance index.
 */
using System;

namespace Cyravex.Graph.GraphPathValues
{
  public class GraphElementTerm : TerminalTerm<GraphElementContext, string>
  {
    public const string NodeTermStringFormat = "G{0}{1}{2}";

    #region Methods
    //---------------------------------------------------------------------------------
    // GraphElement = "G{" "Id=" id [ " Index=" index ] "}".
    // --------------------------------------------------------------------------------
    public override string Interpret(GraphElementContext context)
    {
      Input = context;
      if (null == context.NodeEdgeElement) throw new TerminalTermException("GraphElementContext.GraphElement is null");
      // The Id is formatted as it is, so a null Id gives "Id=" with nothing after it.
      string str = string.Format("Id={0}", context.NodeEdgeElement.Id);

      //-----------------------------------
      if (context.TemplateInstanceIndex.HasValue)
      {
        // For Id a1 and index 2 this gives "Id=a1 Index=2", which is wrapped as G{Id=a1 Index=2}.
        str = string.Format("{0} Index={1}", str, context.TemplateInstanceIndex);
      }

      //-----------------------------------
      return string.Format(NodeTermStringFormat, "{", str, "}");
    }
    #endregion // Methods
  }
}
