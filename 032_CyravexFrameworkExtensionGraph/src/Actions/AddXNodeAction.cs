/*
 * Patch action that only checks the patch for null and returns its graph as it is; neither
 * location nor value is read.
 */
using System;

using Cyravex.Graph;
using Cyravex.Undo;

namespace Cyravex.FrameworkExtension.Graph.Actions
{
  public class AddXNodeAction : IPatchAction<IXGraph, object, IGraphElement>
  {
    public IXGraph Execute(AbstractPatch<IXGraph> patch, object location, IGraphElement value)
    {
      if (null == patch)
      {
        throw new ArgumentNullException("patch");
      }
      return patch.Value;
    }
  }
}
