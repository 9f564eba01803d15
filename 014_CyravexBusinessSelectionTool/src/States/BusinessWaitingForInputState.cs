/*
 * Empty state type that adds nothing to the inherited State behavior.
 */
namespace Cyravex.Business.SelectionTool.States
{
  using State;

  public class BusinessWaitingForInputState : State
  {
  }
}
