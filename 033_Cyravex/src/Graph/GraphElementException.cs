using System;

// ==================================================================================
namespace Cyravex.Graph
{
  // ----------------------------------------------------------------------------------
  /// <summary>
  /// Raised when a graph element cannot be created from its properties.
  /// </summary>
  public class GraphElementException : GraphException
  {
    #region Constructors
    //---------------------------------------------------------------------------------
    public GraphElementException(string message)
      : base(message)
    {
    }
    #endregion  // Constructors
  }
}
