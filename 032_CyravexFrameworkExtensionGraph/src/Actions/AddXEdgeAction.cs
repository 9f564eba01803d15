/*
 * Patch action that, when the value is an edge, passes it to the graph held by the patch and
 * returns that graph; any other value leaves the graph untouched.
 */
using System;

using Cyravex.Graph;
using Cyravex.Undo;

namespace Cyravex.FrameworkExtension.Graph.Actions
{
  public class AddXEdgeAction : IPatchAction<IXGraph, object, IGraphElement>
  {
    public IXGraph Execute(AbstractPatch<IXGraph> patch, object location, IGraphElement value)
    {
      if (null == patch)
      {
        throw new ArgumentNullException("patch");
      }

      IXEdge edge = value as IXEdge;
      if (edge == null) {
        return patch.Value;
      }

      patch.Value.AddNode(edge);
      return patch.Value;
    }
  }
}
