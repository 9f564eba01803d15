/*
 * Marks the end of the MobilePanel2nd auto phase. When succeeds once base.When passes and
 * SetUserSelectionsAutoRule has recorded its passed fact. Then inserts this rule's own passed fact
 * for rules that wait on it.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.MobilePanel2nd.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            // Set in the constructor so the type is fixed before the rule is evaluated.
            RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();

            // Then is reached only after When returned true, so this fact implies the
            // user-selection fact already exists.
            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The resolved sequence is never null, so an empty result means the fact is not present yet.
            if (!FactLocator.Resolve<IRulePassedFact<SetUserSelectionsAutoRule>>(this).Any())
            {
                return false;
            }

            return true;
        }
    }
}
