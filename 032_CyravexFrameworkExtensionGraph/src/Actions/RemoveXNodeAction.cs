/*
 * Patch action that removes a node value from the patch's graph and returns the graph; values that
 * are not nodes leave the graph as it is.
 */
using System;

using Cyravex.Graph;
using Cyravex.Undo;

namespace Cyravex.FrameworkExtension.Graph.Actions
{
  public class RemoveXNodeAction : IPatchAction<IXGraph, object, IGraphElement>
  {
    public IXGraph Execute(AbstractPatch<IXGraph> patch, object location, IGraphElement value)
    {
      if (null == patch)
      {
        throw new ArgumentNullException("patch");
      }
      IXNode node = value as IXNode;
      if (node == null)
      {
        return patch.Value;
      }
      patch.Value.RemoveNode(node);
      return patch.Value;
    }
  }
}
