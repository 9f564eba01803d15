/*
 * Acts as the completion marker for the network-security auto rules. When succeeds only if the
 * base check passes and the wrong-device-type, missing-rack, rack-info and DC 24 V interface rules
 * are all marked done. Then marks this rule itself as done.
 */
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.NetworkSecurity.Auto
{
    /// <summary>
    /// Rule only needed for difference to manual rule, otherwise rule would not be executable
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
                return false;

            // The prerequisites are checked in turn, and the first one not yet done stops this
            // rule from firing.
            if (!IsDone<ArticleInWrongDeviceTypeRule>())
                return false;

            if (!IsDone<NotExistsRackAutoRule>())
                return false;

            if (!IsDone<SetRackInfoAutoRule>())
                return false;

            if (!IsDone<CreateDc24VoltNetworkInterfaceAutoRule>())
                return false;

            return true;
        }
    }
}
