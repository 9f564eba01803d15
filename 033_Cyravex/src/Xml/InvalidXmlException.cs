/*
 * An exception for invalid XML with the usual constructor set, including the protected one that
 * serialization uses to rebuild it.
 */
using System;

namespace Cyravex.Xml
{
  [Serializable]
  public class InvalidXmlException : Exception
  {
    public InvalidXmlException() : base() { }
    public InvalidXmlException(string message) : base(message) { }

    public InvalidXmlException(string message, Exception inner) : base(message, inner) { }

    protected InvalidXmlException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
  }
}
