namespace Cyravex.SelectionTool.Business.Rules.Base
{
    /// <summary>
    /// The rule type identifiers of <see cref="Cyravex.Business.Rules.RuleTypes"/>, reachable under the
    /// rules' base namespace.
    /// </summary>
    public class RuleTypes : Cyravex.Business.Rules.RuleTypes
    {
    }
}
