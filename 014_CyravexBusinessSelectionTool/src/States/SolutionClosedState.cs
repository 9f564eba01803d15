namespace Cyravex.Business.SelectionTool.States
{
  using State;

  /// <summary>
  /// State when the solution has been closed.
  /// </summary>
  public class SolutionClosedState : FinalState
  {
  }
}
