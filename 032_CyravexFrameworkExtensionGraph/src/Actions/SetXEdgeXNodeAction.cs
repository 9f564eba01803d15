/*
 * Patch action that points one end of an edge at a node fixed when the action is built. The
 * constructor rejects any value that is not a node, and Execute reads location as the name of the
 * end, so one action class serves both ends.
 */
using System;

using Cyravex.Graph;
using Cyravex.Undo;

namespace Cyravex.FrameworkExtension.Graph.Actions
{
  public class SetXEdgeXNodeAction : IPatchAction<IXGraph, object, IGraphElement>
  {
    private const string Source = "Source";
    private const string Target = "Target";

    public SetXEdgeXNodeAction(IGraphElement value)
    {
      IXNode node = value as IXNode;
      if (null == node)
      {
        throw new ArgumentException("value is not of type INode");
      }
      Value = node;
    }

    public IXNode Value { get; set; }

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

      var edge = value as IXEdge;
      if (edge == null)
      {
        return patch.Value;
      }

      // The match is exact and case-sensitive: "Source" or "Target" set that end, while any other
      // name, such as "source", throws NotImplementedException.
      switch (propName)
      {
        case Source:
          edge.Source = Value;
          break;
        case Target:
          edge.Target = Value;
          break;
        default:
          throw new NotImplementedException(propName);
      }

      return patch.Value;
    }
  }
}
