using System.Linq;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.Profibus.Auto
{
    /// <summary>
    /// Gate rule for the PROFIBUS network auto rules. Both default rules insert their condition
    /// completed fact whether or not their Then runs, so the gate waits for those.
    /// </summary>
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = RuleTypes.Auto;
        }

        public override void Then()
        {
            base.Then();
            MarkAsDone<AllAutoRulesCompletedRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return FactLocator.Resolve<IRuleConditionCompletedFact<DefaultRunningModeAutoRule>>(this).Any()
                && FactLocator.Resolve<IRuleConditionCompletedFact<DefaultAddressAutoRule>>(this).Any();
        }
    }
}
