/*
 * Empty class that implements IUseMixedModulesFact and adds no members of its own.
 */
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.Facts
{
  public class UseMixedModulesFact : IUseMixedModulesFact
  {
  }
}
