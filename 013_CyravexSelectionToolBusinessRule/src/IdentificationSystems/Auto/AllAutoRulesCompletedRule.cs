namespace Cyravex.SelectionTool.Business.Rules.IdentificationSystems.Auto
{
    using System.Linq;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Rule.Fact;

    /// <summary>
    /// All auto rules completed rule.
    /// </summary>
    public class AllAutoRulesCompletedRule : BaseRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllAutoRulesCompletedRule" /> class.
        /// </summary>
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Then this instance.
        /// </summary>
        public override void Then()
        {
            base.Then();

            // The passed fact signals that all identification auto rules before it have completed.
            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        /// <summary>
        /// Checks if the rule must be applied
        /// </summary>
        /// <returns>
        /// True if the rule must be applied
        /// </returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The rule is held back until both the network interface rule and the IoLink rename
            // rule have inserted their passed facts.
            var setNetworkInterfaceAutoRulePassed =
                this.FactLocator.Resolve<IRulePassedFact<SetNetworkInterfaceAutoRule>>(this);

            // An empty result gives null from FirstOrDefault, meaning the rule has not passed yet.
            if (setNetworkInterfaceAutoRulePassed.FirstOrDefault() == null)
            {
                return false;
            }

            var changeIoLinkDeviceNameAutoRulePassed =
                this.FactLocator.Resolve<IRulePassedFact<ChangeIoLinkDeviceNameAutoRule>>(this);

            if (changeIoLinkDeviceNameAutoRulePassed.FirstOrDefault() == null)
            {
                return false;
            }
            return true;
        }
    }
}
