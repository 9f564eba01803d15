/*
 * Exception type the helper classes throw when a requested graph edit cannot be carried out, such
 * as removing a single price that is not in the graph.
 */
using System;

namespace Business.ProductDefinition.Extension.Exceptions
{
  [Serializable]
  public class BusinessHelperException : Exception
  {
    public BusinessHelperException() { }
    public BusinessHelperException(string message) : base(message) { }
    public BusinessHelperException(string message, Exception inner) : base(message, inner) { }
    protected BusinessHelperException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context) { }
  }
}
