/*
 * Gate shared by the IPC rules deriving from it: When succeeds only if the inherited device check
 * passes and at least one passed-fact for AllAutoRulesCompletedRule resolves for this rule.
 */
using System.Linq;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Ipc.Auto;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public abstract class BaseDeviceRuleIpc : BaseDeviceRule
    {
        public override bool When()
        {
            if (!base.When()) return false;

            var fact =
                FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this);
            if (!fact.Any())
            {
                return false;
            }
            return true;
        }
    }
}
