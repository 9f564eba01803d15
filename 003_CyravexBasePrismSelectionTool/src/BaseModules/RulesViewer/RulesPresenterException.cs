using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer
{
  /// <summary>
  /// Raised by the rules presenter when it is used without what it needs.
  /// </summary>
  [Serializable]
  public class RulesPresenterException : Exception
  {
    public RulesPresenterException(string message)
      : base(message)
    {
    }

    protected RulesPresenterException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }
  }
}
