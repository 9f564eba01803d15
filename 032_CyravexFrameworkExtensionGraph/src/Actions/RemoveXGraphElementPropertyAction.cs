/*
 * Patch action that removes one property from the given element, taking the property name from
 * location.ToString(); a null location or an empty name throws ArgumentNullException.
 */
using System;

using Cyravex.Graph;
using Cyravex.Undo;

namespace Cyravex.FrameworkExtension.Graph.Actions
{
  public class RemoveXGraphElementPropertyAction : IPatchAction<IXGraph, object, IGraphElement>
  {
    public IXGraph Execute(AbstractPatch<IXGraph> patch, object location, IGraphElement value)
    {
      if (null == patch)
      {
        throw new ArgumentNullException("patch");
      }

      if (null == location)
      {
        throw new ArgumentNullException("location");
      }

      string propName = location.ToString();
      if (string.IsNullOrEmpty(propName))
      {
        throw new ArgumentNullException("location");
      }

      // A false result from RemoveProperty ends the step with a plain Exception instead of
      // returning the graph.
      if (!value.RemoveProperty(propName))
      {
        throw new Exception("remove property failed.");
      }

      return patch.Value;
    }
  }
}
