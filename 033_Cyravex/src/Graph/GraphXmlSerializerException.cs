using System;

// ==================================================================================
namespace Cyravex.Graph
{
  // ----------------------------------------------------------------------------------
  /// <summary>
  /// Raised when a graph XML document lacks a part the reader needs.
  /// </summary>
  public class GraphXmlSerializerException : GraphException
  {
    #region Constructors
    //---------------------------------------------------------------------------------
    public GraphXmlSerializerException(string message)
      : base(message)
    {
    }
    #endregion  // Constructors
  }
}
