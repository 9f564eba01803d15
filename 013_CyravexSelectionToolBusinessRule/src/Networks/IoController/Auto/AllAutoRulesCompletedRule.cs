/*
 * Signals that the automatic rules have finished: it fires only when the base conditions hold and
 * IsDone reports CheckIoControllerAutoRule, and then it inserts a pass fact for itself.
 */
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.IoController.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();
            // The pass fact is inserted with this rule as owner, after the base action runs.
            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (!IsDone<CheckIoControllerAutoRule>())
            {
                return false;
            }

            return true;
        }
    }
}
