/*
 * Auto rule that fires once the six IoLink auto rules it checks are all marked done, and then
 * marks itself done in Then. A single IsDone check on this rule therefore covers the whole set.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.IoLink.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule() {
            RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();
            MarkAsDone<AllAutoRulesCompletedRule>();
        }

        public override bool When() {
            if (!base.When())
            {
                return false;
            }

            // The checks stop at the first rule not yet done. Their order does not change the
            // result, because every one of them must be done.
            if (!IsDone<NotExistsRackAutoRule>())
            {
                return false;
            }

            if (!IsDone<SetArticlePropertiesAutoRule>())
            {
                return false;
            }

            if (!IsDone<SetDevicePropertiesAutoRule>())
            {
                return false;
            }

            if (!IsDone<ChangeSlotCountByFirstModuleAutoRule>())
            {
                return false;
            }

            if (!IsDone<CreateNetworkAndConnectModuleAutoRule>())
            {
                return false;
            }

            return IsDone<ChangeDeviceNameAutoRule>();
        }
    }
}
