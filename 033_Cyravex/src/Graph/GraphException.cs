using System;

// ==================================================================================
namespace Cyravex.Graph
{
  // ----------------------------------------------------------------------------------
  public class GraphException : Exception
  {
    #region Constructors
    //---------------------------------------------------------------------------------
    public GraphException(string message)
      : base(message)
    {
    }
    #endregion  // Constructors
  }
}
