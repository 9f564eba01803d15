/*
 * Patch action that writes a value, captured when the action is built, to a named property of the
 * given element; the name comes from location.ToString() and a refused write throws.
 */
using System;

using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Runtime.Serialization;
using Cyravex.Undo;

namespace Cyravex.FrameworkExtension.Graph.Actions
{
  public class SetXGraphElementPropertyAction : IPatchAction<IXGraph, object, IGraphElement>
  {
    public SetXGraphElementPropertyAction(object value)
    {
      if (null != value)
      {
        var type = value.GetType();
        // Only non-scalar types that implement IScalarTypeCollection<> go through DeepClone before
        // being stored; scalars, other objects and null are kept exactly as passed in.
        if (false == type.IsScalarType() && type.ImplementsGenericInterface(typeof(IScalarTypeCollection<>)))
        {
          this.Value = value.DeepClone();
          return;
        }
      }
      this.Value = value;
    }

    public object Value { get; set; }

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
      // A false result from SetProperty ends the step with a plain Exception.
      if (!value.SetProperty(propName, Value, true))
      {
        throw new Exception("set property failed.");
      }
      return patch.Value;
    }
  }
}
