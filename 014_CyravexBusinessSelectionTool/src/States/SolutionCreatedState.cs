namespace Cyravex.Business.SelectionTool.States
{
  using State;

  /// <summary>
  /// State after the solution has been created.
  /// </summary>
  public class SolutionCreatedState : InitialState
  {
  }
}
