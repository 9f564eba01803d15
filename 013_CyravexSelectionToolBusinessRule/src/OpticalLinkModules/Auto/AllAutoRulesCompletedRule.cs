/*
 * Gate rule for the optical link module auto rules. Its When holds only once the DC 24 V interface
 * rule is done, and its Then marks this rule done for the rules waiting on it.
 */
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.OpticalLinkModules.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        #region Constructors
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }
        #endregion

        #region Public Methods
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

            // That rule's When always returns true, so this gate opens even when no optical link
            // module exists.
            if (!IsDone<CreateDc24VoltNetworkInterfaceAutoRule>())
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
