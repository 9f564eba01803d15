/*
 * Ends automatic processing for other devices: once the rule that takes the placeholder article
 * off the order list has marked itself done, this rule fires and marks itself done.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.OtherDevices.Auto
{
    /// <summary>
    /// Fires once RemoveDummyOtherDeviceArticleFromOrderListAutoRule has been marked done, then
    /// marks itself done.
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
            // The second check is evaluated only when base.When succeeds.
            return base.When() && IsDone<RemoveDummyOtherDeviceArticleFromOrderListAutoRule>();
        }
    }
}
