using System;

// ==================================================================================
namespace Cyravex.Graph
{
  // ----------------------------------------------------------------------------------
  /// <summary>
  /// Raised when a graph factory cannot create a node or edge from the given properties.
  /// </summary>
  public class FactoryException : GraphException
  {
    #region Constructors
    //---------------------------------------------------------------------------------
    public FactoryException(string message)
      : base(message)
    {
    }
    #endregion  // Constructors
  }
}
